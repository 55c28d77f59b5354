/*
 * Ranks the stored turn scores onto a podium. ShowStage keeps picking the highest remaining score
 * and sets the next ObjectSequence in ranks to that entry's characterIndex, then shows the screen.
 */
using System.Collections.Generic;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

[System.Serializable]
public class ArrowCharacters
{
    public int characterIndex;
    public int score;
}

public class RaceEndScreen : MonoBehaviour
{
    public SpriteRenderer overlay;
    public Transform content;

    public ArrowCharacters[] characters = new ArrowCharacters[3];

    private List<int> charactersOrder = new List<int>();

    private bool playerWon;

    private MainGameScript gameMain;

    public ObjectSequence[] ranks;

    private int rankPos = 0;

    public void ShowStage()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            charactersOrder.Add(i);
        }

        for (int i = 0; i < characters.Length; i++)
        {
            // lenght runs n, n−1, … 1, matching how many entries remain in charactersOrder after
            // each removal.
            PutCharacterOnStage(characters.Length - i);
        }

        gameObject.SetActive(true);
    }

    private void PutCharacterOnStage(int lenght)
    {
        var bestCharacterIndex = 0;
        var maxScore = -1;
        var bestOrderPos = 0;
        for (int i = 0; i < lenght; i++)
        {
            // Strict > with a start of -1 means ties keep the earlier entry, and the first
            // remaining entry counts even with a score of 0.
            if (characters[charactersOrder[i]].score > maxScore)
            {
                maxScore = characters[charactersOrder[i]].score;
                bestCharacterIndex = characters[charactersOrder[i]].characterIndex;
                bestOrderPos = i;
            }
        }
        
        ranks[rankPos].setCurrentChildIndex(bestCharacterIndex);
        rankPos++;
        // With scores 2, 5, 5, entries are ranked 1, then 2, then 0, since a tie goes to the
        // earlier entry.
        charactersOrder.RemoveAt(bestOrderPos);
    }
}
