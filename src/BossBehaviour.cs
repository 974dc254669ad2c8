/*
 * Drives a boss through landing, fighting and dead states. Start swaps in the boss music and,
 * after 0.8 seconds, switches to FIGHTING, when the boss turns to face the tree player each frame.
 * Animation events call Attack, which fires a bullet after a half-second wind-up unless a spike
 * hit sets justGotAttacked in the meantime; another animation event clears that flag. TakeDamage
 * lowers hp, and at zero it scores the kill, schedules the next boss, restores the default music
 * and swaps the real body for the dead one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum BossState
{
    LANDING,
    FIGHTING,
    DEAD
}
public class BossBehaviour : MonoBehaviour
{
    public Transform bulletPoint;
    public float attackCD;
    
    public BossState bossState;

    public GameObject bulletPrefab;
    public float hp;
    public float maxHp;
    public Image hpBar;
    public GameObject deadBody;
    public GameObject realBody;
    Animator _animator;

    public bool justGotAttacked;

    public AudioClip bossMusic;

    GameManager gm;
    public GameObject bloodParticle;
    public void ResetJustGotAttacked()
    {
        justGotAttacked = false;
    }

    void Awake()
    {
        _animator = GetComponent<Animator>();
        gm = GameManager.singleton;
    }
    private void Update()
    {
        if (bossState == BossState.FIGHTING)
        {  
            transform.LookAt(GameManager.singleton.treePlayer);
        }
        else if (bossState == BossState.DEAD)
        {
            StopAllCoroutines();
        }
    }

    public void Attack()
    {
        if(bossState != BossState.FIGHTING)
        {
            return;
        }
        if (justGotAttacked)
        {
            return;
        }
        StartCoroutine(_AttackDelay());
    }
    void Start()
    {
        hpBar.fillAmount = 1;
        AudioManager.ins.ChangeMusic(bossMusic);
        StartCoroutine(_LandingDelay());
    }
    public void TakeDamage()
    {
        Instantiate(bloodParticle, transform.position, Quaternion.identity);
        justGotAttacked = true;
        // Integer Random.Range gives 5 to 9, so with maxHp 100 a hit of 7 from full leaves 93 and
        // a bar filled to 0.93.
        hp -= Random.Range(5, 10);
        hpBar.fillAmount = hp / maxHp;
        if (hp <= 0)
        {
            // A boss kill scores like an enemy kill.
            gm.multiplier += 1;
            gm.score += gm.multiplier;
            gm.mp += Random.Range(0.3f, 1f);
            gm.GainMP();
            gm.PopComboAnim();
            GameManager.singleton.enemySpawner.SpawnBoss();
            AudioManager.ins.PlayDefaultMusic();

            // Detached first so that destroying the parent below doesn't take the dead body with
            // it.
            deadBody.transform.parent = null;
            Destroy(deadBody, 3f);
            deadBody.SetActive(true);

            _animator.enabled = false;
            bossState = BossState.DEAD;

            realBody.SetActive(false);
            Destroy(transform.parent.gameObject);


        }
        


    }

    IEnumerator _AttackDelay()
    {
        yield return new WaitForSeconds(0.5f);
        // Checked again after the wait so that a hit during the wind-up cancels the shot.
        if (justGotAttacked)
        {
            yield break;
        }
        else
        {
            Instantiate(bulletPrefab, bulletPoint.position, transform.rotation);
            
        }
    }

    IEnumerator _LandingDelay()
    {
        yield return new WaitForSeconds(0.8f);
        bossState = BossState.FIGHTING;
    }
}
