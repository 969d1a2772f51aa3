/*
 * Tells whether an animator's controller has a bool parameter of the given name.
 */
using System.Linq;
using UnityEngine;

public static class AnimatorExtensions
{
    public static bool HasBool(this Animator animator, string name)
    {
        return animator.parameters.Any(x => x.type == AnimatorControllerParameterType.Bool && x.name == name);
    }
}
