/*
 * A clickable flower that reports clicks to its listener. Clicking the flower raises FlowerClicked
 * with "playSound", and clicking its check button raises it with "check". Both carry the current
 * group index and the flower itself, and neither fires unless CanClick is true. SetFlower chooses
 * the shown group and resets the look, while SetFlowerState switches the look; state 2 also hides
 * the check button and locks the flower until CanClick is set again from outside.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Scripts.Games.cap5.Game3
{
    public class Flower : MonoBehaviour
    {
        public event UnityAction<int, Flower, string> FlowerClicked;


        [FormerlySerializedAs("flowerStateSequence")] [SerializeField]
        private ObjectSequence stateSequence;

        [FormerlySerializedAs("flowerSequence")] [SerializeField]
        private ObjectSequence groupSequence;

        [SerializeField] private GameObject checkButton;

        [SerializeField] private Transform dropPosition;
        public bool CanClick { get; set; } = true;
        public ObjectSequence GroupSequence => groupSequence;

        public Transform DropPosition => dropPosition;

        // Start is called before the first frame update
        void Start()
        {
            // The MouseEventSystem components are added at runtime, so neither click handler
            // exists until Start has run.
            gameObject.AddComponent<MouseEventSystem>().MouseEvent += FlowerClick;
            checkButton.AddComponent<MouseEventSystem>().MouseEvent += FlowerCheckClick;
        }

        private void FlowerCheckClick(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.MOUSE_CLICK && CanClick)
            {
                FlowerClicked?.Invoke(GroupSequence.CurrentChildIndex, this, "check");
            }
        }

        private void FlowerClick(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.MOUSE_CLICK && CanClick)
            {
                FlowerClicked?.Invoke(GroupSequence.CurrentChildIndex, this, "playSound");
            }
        }


        public override string ToString()
        {
            // Returns the name of the active child inside the active group entry, two sequence
            // levels down. The game matches this name against audio clip names to pick the
            // flower's voice clip.
            return GroupSequence.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name;
        }

        public void SetFlowerState(int state)
        {
            stateSequence.setCurrentChildIndex(state);
            if (state == 2)
            {
                CanClick = false;
                checkButton.gameObject.SetActive(false);
            }
        }

        public void SetFlower(int groupIndex)
        {
            groupSequence.setCurrentChildIndex(groupIndex);
            checkButton.gameObject.SetActive(true);
            checkButton.transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
            // SetFlower does not restore CanClick itself; a flower locked by state 2 stays
            // unclickable until its owner re-enables it.
            SetFlowerState(0);
        }
    }
}
