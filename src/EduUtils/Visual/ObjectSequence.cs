using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// Shows one of its direct children at a time, the current child, and hides the others.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        /// <summary>The child shown first (set in the inspector); afterwards the child last set.</summary>
        [SerializeField] private int currentIndex;

        /// <summary>Whether currentIndex has been shown; false on prefabs and fresh clones.</summary>
        private bool applied;

        /// <summary>The direct children in transform order, inactive ones included.</summary>
        public GameObject[] children
        {
            get
            {
                var result = new GameObject[transform.childCount];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = transform.GetChild(i).gameObject;
                }
                return result;
            }
        }

        /// <summary>The index last set (possibly out of range); setting it is setCurrentChildIndex.</summary>
        public int CurrentChildIndex
        {
            get
            {
                Apply();
                return currentIndex;
            }
            set => setCurrentChildIndex(value);
        }

        /// <summary>The child shown, or null when the index is out of range.</summary>
        public GameObject CurrentChild
        {
            get
            {
                Apply();
                return currentIndex >= 0 && currentIndex < transform.childCount
                    ? transform.GetChild(currentIndex).gameObject
                    : null;
            }
        }

        /// <summary>One entry per child: its ObjectSequence when it has one, else its Transform.</summary>
        public Component[] SavedComponents
        {
            get
            {
                GameObject[] all = children;
                var result = new Component[all.Length];
                for (int i = 0; i < all.Length; i++)
                {
                    Component sequence = all[i].GetComponent<ObjectSequence>();
                    result[i] = sequence != null ? sequence : all[i].transform;
                }
                return result;
            }
        }

        /// <summary>The T on the current child; null when there is no current child.</summary>
        public T GetCurrentSavedComponent<T>() where T : Component
        {
            GameObject child = CurrentChild;
            return child == null ? null : child.GetComponent<T>();
        }

        /// <summary>The T on the child at index; works on prefabs too.</summary>
        public T GetSavedComponentAt<T>(int index) where T : Component
        {
            return transform.GetChild(index).GetComponent<T>();
        }

        /// <summary>
        /// Shows the child at index and hides the others; an index out of range hides every child.
        /// </summary>
        public void setCurrentChildIndex(int index)
        {
            currentIndex = index;
            applied = true;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i == index);
            }
        }

        /// <summary>Shows a child picked uniformly at random.</summary>
        public void setRandomCurrentChildIndex()
        {
            setCurrentChildIndex(Random.Range(0, transform.childCount));
        }

        private void Awake()
        {
            Apply();
        }

        /// <summary>Shows currentIndex once, unless an index was set before.</summary>
        private void Apply()
        {
            if (!applied)
            {
                setCurrentChildIndex(currentIndex);
            }
        }
    }
}
