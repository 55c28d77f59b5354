/*
 * Keeps one foot marker at a time: each call destroys the previous one, spawns the prefab at the
 * target and parents it to the board set.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BridgeBoardFoot: MonoBehaviour{
    public Transform footPrefab;
    private Transform foot;
    
    public void CreateCharacterFoot(GameObject target, GameObject BoardSet)
    {
        if(foot != null)
        {
            Destroy(foot.gameObject);
        }
        foot = Instantiate(footPrefab, target.transform.position, Quaternion.identity);
        foot.transform.SetParent(BoardSet.transform);
    }
}
