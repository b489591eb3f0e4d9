/*
 * Drives InputMgr with made-up touches, one engine frame at a time. StepWith sets a single touch,
 * advances the engine, updates InputMgr and reads touch 0's step. The tests follow one touch from
 * down to up and check the swipe scaling fixed at InitMe.
 */
using TalroDor;
using UnityEngine;
using Xunit;

// InputMgr turns the device's touch phases into the steps the battle, the map and the editor read.
public class InputMgrTests
{
    static TouchStep StepWith(TouchPhase phase, float x, float y)
    {
        Touch t = new Touch();
        t.phase = phase;
        t.position = new Vector2(x, y);
        Engine.SetTouches(t);
        Engine.Step();
        InputMgr.UpdateMe();
        return InputMgr.SecStep(0);
    }

    [Fact]
    public void ATouchGoesFromFirstDownThroughMovingToLastUpThenNone()
    {
        // Resetting the engine and calling InitMe first keeps an earlier test's input out of these
        // steps.
        Engine.Reset(1);
        InputMgr.InitMe(3, 1920, 1080);
        Assert.Equal(TouchStep.FirstDown, StepWith(TouchPhase.Began, 100f, 200f));
        Assert.Equal(TouchStep.Moving, StepWith(TouchPhase.Moved, 160f, 200f));
        Assert.True(InputMgr.SecMoved(0));
        Assert.Equal(TouchStep.LastUp, StepWith(TouchPhase.Ended, 160f, 200f));
        // Offset from down at (100,200) to up at (160,200).
        Assert.Equal(new Vector3(60f, 0f, 0f), InputMgr.SecOffsetVector(0));
        // One more frame after LastUp reports None.
        Engine.Step();
        InputMgr.UpdateMe();
        Assert.Equal(TouchStep.None, InputMgr.SecStep(0));
    }

    [Fact]
    public void OnAScreenWiderThanTwiceItsHeightAVerticalSwipeScalesLikeTheHeight()
    {
        Engine.Reset(1);
        // InitMe sees 2400x1080, wider than twice the height. The later change to 1920x1080 must
        // not alter that scaling: a 100 swipe against a 1080 reference height stays 100.
        Engine.SetScreen(2400, 1080);
        InputMgr.InitMe(3, 1920, 1080);
        Engine.SetScreen(1920, 1080);
        Assert.Equal(new Vector3(0f, 100f, 0f), InputMgr.FixTouchDis(new Vector3(0f, 100f, 0f)));
    }
}
