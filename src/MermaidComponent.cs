using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MermaidComponent : MonoBehaviour
{
    /// <summary>
    /// One image per category 0..14, null where the scene does not draw that category.
    /// </summary>
    public List<Image> Images;
}
