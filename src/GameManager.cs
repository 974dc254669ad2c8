/*
 * Central game state reached through the static singleton: score, combo multiplier, mana and high
 * score. Kills raise these values and call GainMP, which arms the ultimate once mp reaches maxMp.
 * While it is armed, Space raises UltimateSkill, which kills every subscribed enemy, shows the
 * ultimate effects for four seconds and empties mp. Update refreshes the texts and the skill bar
 * every frame and keeps the saved high score current.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager singleton;

    [SerializeField] Animator anim;
    public float score;
    float highScore;

    [SerializeField] TMP_Text scoreText, hiScoreText, multiplierText;
    public int multiplier;
    public float maxMp;
    public float mp;


    [SerializeField] GameObject pressSpaceText;
    [SerializeField] GameObject ultimateSkillParticle;
    [SerializeField] GameObject ultimateRoot;
    bool isUltimateReady;
    public UnityEvent UltimateSkill;
    public EnemySpawner enemySpawner;

    public Transform treePlayer;

    void Awake()
    {
        singleton = this;
        enemySpawner = GetComponent<EnemySpawner>();
    }
    void Start()
    {
        // Reads 0 when no high score has been saved yet.
        highScore = PlayerPrefs.GetFloat("HighScore");
        
    }

    void Update()
    {
        scoreText.text = $"Score : {score}";
        hiScoreText.text = $"High Score : {highScore}";

        multiplierText.text = $"{multiplier}x";

        UIManager.Instance.skillBar.fillAmount = mp / maxMp;

        if (isUltimateReady)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                UltimateSkill?.Invoke();
                StartCoroutine(UltimateRoot());
                AudioManager.ins.PlayAudio(1);
                ultimateSkillParticle.SetActive(true);
                // Clearing mp and the ready flag means the ultimate must be charged again through
                // kills before its next use.
                mp = 0;
                isUltimateReady = false;
                pressSpaceText.SetActive(false);
            }
        }

        SaveHighScore();

    }
   
    public void GainMP()
    {
        if(mp >= maxMp)
        {
            isUltimateReady = true;
            pressSpaceText.SetActive(true);
        }
        
    }
    void SaveHighScore()
    {
        // Writes to PlayerPrefs only on frames where the score sets a new record.
        if(score > highScore)
        {
            highScore = score;
            PlayerPrefs.SetFloat("HighScore", highScore);
        }
    }
    IEnumerator UltimateRoot()
    {
        ultimateRoot.SetActive(true);
        yield return new WaitForSeconds(4f);
        ultimateRoot.SetActive(false);
    }
    public void PopComboAnim()
    {
        anim.SetTrigger("pop");
    }
}
