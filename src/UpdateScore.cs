using UnityEngine;
using TMPro;

/// <summary>
/// Shows the score and its description line in a round.
/// </summary>
public class UpdateScore : MonoBehaviour
{
    public TextMeshPro ScoreText;
    public TextMeshPro DescText;

    public void SetScore(string text)
    {
        ScoreText.SetText(text);
    }

    public void SetDesc(string text)
    {
        DescText.SetText(text);
    }
}
