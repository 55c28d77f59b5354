/*
 * Builds area metadata as page number and one-based index joined by an underscore: with left page
 * 12 and index 0, a left-side area gives "12_1" and a right-side one "13_1".
 */
using EduUtils.Interface.VirtualRevista.Areas.Internal;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "VirutalBookMetadadaGenerator", menuName = "ScriptableObjects/VirtualBookMetadataGenerator", order = 1)]
public class VirtualBookMetadataGenerator : AbstractMetadataGenerator
{
    
    public override string Generate(DrawnArea area, int leftPageNumber, int indexOnPage)
    {
        var actualPageNumber = area.Side == DrawnArea.DrawingAreaPage.LEFT ? leftPageNumber : leftPageNumber + 1;
        return $"{actualPageNumber}_{indexOnPage + 1}";
    }

    public override void Reset()
    {
        
    }
}
