using UnityEngine;
using TMPro;

/// <summary>
/// One row of the game over results: label, value and a marker when it is a best.
/// </summary>
public class ScoreRowPrefabManager : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI Label_TMP;
    [SerializeField] private TextMeshProUGUI Value_TMP;
    [SerializeField] private GameObject BestMarker;
    [SerializeField] private Color HighlightColor;

    public void InitMe(string label, string value, bool isBest, bool highlighted = false)
    {
        Label_TMP.text = label;
        Value_TMP.text = value;
        BestMarker.SetActive(isBest);

        // Not highlighted: the value keeps the prefab's colour
        if (highlighted)
        {
            Value_TMP.color = HighlightColor;
        }
    }
}
