/*
 * Holds HUD references behind the static Instance, set in Awake and read by GameManager and
 * PlayerBehaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    public Image hpBar, skillBar;
    public GameObject deadScreen, skillHotkey, hurtScreen;
    public TextMeshProUGUI scoreText, hiScoreText;

    private void Awake()
    {
        Instance = this;
    }
}
