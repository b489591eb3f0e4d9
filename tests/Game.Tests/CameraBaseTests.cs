/*
 * Checks how the camera base keeps its distance and how a following camera places itself behind a
 * target. A camera placed at z -10 starts at distance 10, and each new limit pulls the distance
 * into its range. ProbeCamera only exposes the protected distance for reading.
 */
using TalroDor;
using UnityEngine;
using Xunit;

public class CameraBaseTests
{
    /// <summary>
    /// Subclass whose only job is to expose the protected camDis, so the test can read the value
    /// the base keeps.
    /// </summary>
    private class ProbeCamera : CameraBase
    {
        public ProbeCamera(Camera cam) : base(cam)
        {
        }

        public float Dis
        {
            get { return camDis.Value; }
        }
    }

    /// <summary>
    /// Each call makes its own GameObject with a Camera, so no two tests share a camera.
    /// </summary>
    private static ProbeCamera CameraAt(Vector3 pos)
    {
        Camera cam = new GameObject("Cam").AddComponent<Camera>();
        cam.transform.position = pos;
        return new ProbeCamera(cam);
    }

    [Fact]
    public void DistanceStartsAtTheCameraAndStaysWithinTheLimits()
    {
        ProbeCamera cam = CameraAt(new Vector3(0f, 0f, -10f));
        Assert.Equal(10f, cam.Dis, 4);
        // 10 lies inside 5..600 and is kept; the next limits raise it to their minimum, 20, and
        // then lower it to their maximum, 5.
        cam.SetDisLimit(5f, 600f);
        Assert.Equal(10f, cam.Dis, 4);
        cam.SetDisLimit(20f, 600f);
        Assert.Equal(20f, cam.Dis, 4);
        cam.SetDisLimit(1f, 5f);
        Assert.Equal(5f, cam.Dis, 4);
    }

    [Fact]
    public void AFollowingCameraStandsItsDistanceBackFromTheTargetWithinItsClamp()
    {
        Camera cam = new GameObject("Cam").AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 0f, -10f);
        CameraNinja ninja = new CameraNinja(cam);
        ninja.FlagLockOperate = true;
        Transform target = new GameObject("Target").transform;
        target.localPosition = new Vector3(3f, 4f, 0f);
        ninja.StickTo(target);
        // Target at (3,4,0) and a camera starting 10 back on z: one update moves the camera to
        // (3,4,-10).
        ninja.UpdateMe();
        AssertAt(new Vector3(3f, 4f, -10f), cam.transform.position);
        ninja.PosxClamp = new Vector2(-1f, 1f);
        ninja.PosyClamp = new Vector2(-2f, 2f);
        // With the clamp on, x 3 is cut to 1 and y 4 to 2, while z still keeps the distance of 10.
        ninja.FlagClamp = true;
        ninja.UpdateMe();
        AssertAt(new Vector3(1f, 2f, -10f), cam.transform.position);
    }

    /// <summary>
    /// Compares each axis to four decimal places, so small float drift from the updates does not
    /// fail the test.
    /// </summary>
    private static void AssertAt(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 4);
        Assert.Equal(expected.y, actual.y, 4);
        Assert.Equal(expected.z, actual.z, 4);
    }
}
