/*
 * Switches the Animator's "canAnimate" flag on or off, caching the Animator once in Start.
 */
using UnityEngine;

public class TutorialAnimationManager : MonoBehaviour {
    private Animator animator;

    private void Start() {
        animator = GetComponent<Animator>();
    }

    public void ActivateAnimation() {
        // Does nothing before Start runs or when no Animator is attached.
        if (animator != null) {
            animator.SetBool("canAnimate", true);
        }
    }

    public void DeactivateAnimation() {
        if (animator != null) {
            animator.SetBool("canAnimate", false);
        }
    }
}
