/*
 * Holds the sequences that one answer option shows: its feather, its answer and its per-answer
 * markers.
 */
using EduUtils.Events;
using EduUtils.Visual;

using UnityEngine;

public class ParrotAnswerQuestion : MonoBehaviour
{
    public ObjectSequence feather;
    public ObjectSequence answerSequence;
    public ObjectSequence[] answers;
}
