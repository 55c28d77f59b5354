namespace EduUtils.Interface.VirtualRevista.Areas.Internal
{
    /// <summary>
    /// An area drawn on one page of an open book.
    /// </summary>
    public class DrawnArea
    {
        /// <summary>The page of the open book an area is on.</summary>
        public enum DrawingAreaPage
        {
            LEFT,
            RIGHT
        }

        public DrawingAreaPage Side { get; set; }
    }
}
