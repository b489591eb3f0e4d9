// Stands in for Unity's animation update: every frame each enabled Animator on an active scene object moves on and updates its StateMachineBehaviours.
namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void AnimatorStep()
        {
            foreach (GameObject g in scene.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    Animator a = c as Animator;
                    if (a != null && !a.destroyed && a.enabled) a.Step();
                }
            }
        }
    }
}
