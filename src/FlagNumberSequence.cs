/*
 * Holds the ObjectSequence whose child index marks a flag's word.
 */
using EduUtils.Visual;
using UnityEngine;

public class FlagNumberSequence : MonoBehaviour
{
    public ObjectSequence FlagWordSequence;
}
