/*
 * Plays the Swim, Attack or Die state on the object's Animator, which Awake caches, so the
 * Animator must exist by then.
 */
using UnityEngine;

public class SharkAnimationController : MonoBehaviour
{
    private Animator _animator;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void Swim()
    {
        _animator.Play("Swim");
    }

    public void Attack()
    {
        _animator.Play("Attack");
    }

    public void Die()
    {
        _animator.Play("Die");
    }
}
