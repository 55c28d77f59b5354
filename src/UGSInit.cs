/*
 * Raises UGSInitComplete with true exactly once, on the first Update; Start itself does no work.
 */
using UnityEngine;


public class UGSInit : MonoBehaviour
{
    public event UnityEngine.Events.UnityAction<bool> UGSInitComplete;
    private bool dispatched = false;

    public async void Start()
    {
    }

    private void Update()
    {
        if (!dispatched)
        {
            dispatched = true;
            UGSInitComplete?.Invoke(true);
        }
    }
}
