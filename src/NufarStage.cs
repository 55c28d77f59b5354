/*
 * Shows a ranking stage: characters are ordered by score, highest first, and each ObjectSequence
 * in ranks displays the characterIndex that came out at its place. ShowStage fills a list of
 * candidate positions and then calls PutCharacterOnStage once per character. Each call picks the
 * best remaining candidate, writes it to the next rank slot and removes it from the list.
 */
using EduUtils.Visual;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NufarCharacters
{
    /// <summary>
    /// Child index shown in a rank's ObjectSequence, not a position in characters.
    /// </summary>
    public int characterIndex;

    public int score;
}

public class NufarStage : MonoBehaviour
{
    public NufarCharacters[] characters = new NufarCharacters[3];

    public ObjectSequence[] ranks;

    /// <summary>
    /// Next rank slot to fill; it only increases.
    /// </summary>
    private int rankPos;

    private List<int> charactersOrder = new List<int>();
    public void ShowStage()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            charactersOrder.Add(i);
        }
        for (int i = 0; i < characters.Length; i++)
        {
            // The count passed shrinks by one per call, matching charactersOrder, which loses one
            // entry each time; with three characters it passes 3, 2, 1.
            PutCharacterOnStage(characters.Length - i);
        }
        this.gameObject.SetActive(true);
    }

    private void PutCharacterOnStage(int lenght)
    {
        int bestCharacterIndex = 0;
        // Starting at int.MinValue lets any score, negatives included, win the first comparison;
        // on a tie the earlier candidate stays because the test is strictly greater.
        int maxScore = int.MinValue;
        int bestOrderPos = 0;
        for (int i = 0; i < lenght; i++)
        {
            if (characters[charactersOrder[i]].score > maxScore)
            {
                maxScore = characters[charactersOrder[i]].score;
                bestCharacterIndex = characters[charactersOrder[i]].characterIndex;
                bestOrderPos = i;
            }
        }
        ranks[rankPos].setCurrentChildIndex(bestCharacterIndex);
        rankPos++;

        charactersOrder.RemoveAt(bestOrderPos);
    }
}
