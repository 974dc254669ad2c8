/*
 * Tracks the player's health. Each touch by an enemy or boss bullet destroys that object, costs 10
 * hp, flashes the hurt screen, plays the hurt sound and resets the combo multiplier. At zero hp
 * the game slows toward a stop behind the dead screen, and Escape then reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerBehaviour : MonoBehaviour
{
   [SerializeField] float maxHp = 100f;
    [SerializeField] float hp;
    [SerializeField] GameManager gm;

    bool isPlayerDead;
    void Start()
    {
        hp = maxHp;
    }

    // Update is called once per frame
    void Update()
    {
        if (hp <= 0)
        {
            hp = 0;
            OnPlayerDead();
        }
        ResetGame();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Enemy") || collision.collider.CompareTag("BulletDamage"))
        {
            Destroy(collision.collider.gameObject);
            // With maxHp at 100, the tenth hit reaches zero.
            hp -= 10f;
            StartCoroutine(ActivateUI());
            UIManager.Instance.hpBar.fillAmount = hp / maxHp;
            AudioManager.ins.PlayAudio(0);

            gm.multiplier = 0;
        }
    }

    IEnumerator ActivateUI()
    {
        UIManager.Instance.hurtScreen.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        UIManager.Instance.hurtScreen.SetActive(false);
    }

    void OnPlayerDead()
    {
        isPlayerDead = true;   
        // Time.deltaTime shrinks along with timeScale, so the slowdown eases off as it goes.
        if (Time.timeScale > 0) Time.timeScale -= Time.deltaTime * .5f;
        UIManager.Instance.deadScreen.SetActive(true);
    }

    void ResetGame()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && isPlayerDead)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            // timeScale is global and survives the scene load, so it is set back to normal speed
            // here.
            Time.timeScale = 1;
        }
    }
}
