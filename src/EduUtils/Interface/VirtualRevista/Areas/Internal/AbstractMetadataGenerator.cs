using UnityEngine;

namespace EduUtils.Interface.VirtualRevista.Areas.Internal
{
    /// <summary>
    /// Makes the metadata string of each area drawn in a book.
    /// </summary>
    public abstract class AbstractMetadataGenerator : ScriptableObject
    {
        /// <summary>The metadata of the area at indexOnPage, for the open pages starting at leftPageNumber.</summary>
        public abstract string Generate(DrawnArea area, int leftPageNumber, int indexOnPage);

        /// <summary>Forgets any state kept between calls.</summary>
        public abstract void Reset();
    }
}
