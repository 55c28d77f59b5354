/*
 * Holds a board's row and group indexes and shows one word on it: a proc below 0.5 picks the good
 * group, otherwise the paired bad group, and a random word is drawn from that group's randomizer.
 */
using System;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using GameUtil = EduUtils.GameUtil;
using UnityEngine;
using Random = UnityEngine.Random;

public class BridgeBoardWords: MonoBehaviour
{
    [ReadOnly] public int goodQuestionIndex;
    [ReadOnly] public int badQuestionIndex;
    [ReadOnly] public int row;
    
    public void PutWordsOnBoards(ObjectSequence board, float proc, GameUtil.Randomizer[] wordRandoms)
    {
        var boardWords = board.transform.GetChild(0).gameObject.GetComponent<ObjectSequence>();
        boardWords.setCurrentChildIndex(proc < 0.5f ? goodQuestionIndex : badQuestionIndex);
        // A board given a bad-group word gets -1 here, so the manager's comparison with the
        // question's good index fails for it.
        goodQuestionIndex = proc < 0.5f ? goodQuestionIndex : -1;
        boardWords.GetCurrentSavedComponent<ObjectSequence>().setCurrentChildIndex(wordRandoms[proc < 0.5f ? goodQuestionIndex : badQuestionIndex].getRandom());
    }
}
