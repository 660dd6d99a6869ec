/*
 * Counts up the soft cash gained, excluding boost-earned coins, and flies coin sprites into the
 * top bar's coins icon. Start works out the gain, how many coins to show and how long the counter
 * runs, then waits for the genericTransition's end event. OnTransitionEnd finds the flight target
 * and wraps each RectTransform in a Coin. Each Update then launches coins one by one, moves the
 * launched ones, and advances the number text. Coin flights and the counter share no timer: the
 * counter starts ticking from the first Update, while coins exist only after the transition ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinsAnimation : MonoBehaviour
{

    public List<RectTransform> coinsGO;
    public GUI3DText softCashGainedTextSmall;
    public GUI3DText softCashWhileBoostText;
    public GUI3DGenericTransition genericTransition;

    private GUI3DGenericTransition iconTopBar;
    private List<Coin> coins = new List<Coin>();

    private int totalCoins;
    private int totalCoinsToShow;
    private int coinsActivated;

    float timerCoinsNum;
    private float timerInstCoins;

    private bool stopActivating;
    float duration = 0.5f;

    void Start()
    {
        // The shown gain is the total soft cash minus the part earned while boosted, which has its
        // own text.
        totalCoins = MonoBehaviorSingleton<ExperienceManager>.Instance.SoftCash;

        int coinsWhileBoost = BoostManager.Instance.CoinsWhileBoost;

        softCashWhileBoostText.SetTags(coinsWhileBoost);
        totalCoins = totalCoins - coinsWhileBoost;

        softCashGainedTextSmall.SetTags(0);
        // With nothing gained the counter stays at 0 and no transition handler is attached.
        if (totalCoins == 0)
        {
            this.enabled = false;
            return;
        }

        // One coin per five gained, rounded up and capped at 16. For example, 23 coins gives 4.6,
        // so 5 sprites and a counter time of 0.5 + 0.1 * 5 = 1.0 s. 100 coins gives 20, capped to
        // 16, so 2.1 s.
        totalCoinsToShow = Mathf.CeilToInt(totalCoins / 5f);
        if (totalCoinsToShow > 16)
            totalCoinsToShow = 16;

        // base duration: 0.5
        duration = 0.5f;
        // add time per coin: 0.1
        duration += .1f * totalCoinsToShow;

        genericTransition.TransitionEndEvent += OnTransitionEnd;
    }

    void OnTransitionEnd(GUI3DOnTransitionEndEvent evt)
    {
        // Without a top bar the flight target stays at Vector2.zero and no icon is pulsed on
        // arrival.
        Vector2 position = Vector2.zero;
        GUI3D activeGUITopBar = GUI3DManager.Instance.GetActiveGUI("TopBar");
        if (activeGUITopBar != null)
        {
            GameObject coinsIcon = activeGUITopBar.GetComponent<TopBarScreenEnabler>().coinsIcons;
            iconTopBar = coinsIcon.GetComponent<GUI3DGenericTransition>();
            position = coinsIcon.GetComponent<RectTransform>().position;
        }
        else
        {
            Debug.LogWarning("top bar should be activated");
        }

        foreach (RectTransform rect in coinsGO)
        {
            coins.Add(new Coin(rect, position));
        }
        this.enabled = true;
    }

    void Update()
    {
        CheckActivationCoin();
        MoveCoinsActivated();
        AnimNumberTxt();
    }

    void CheckActivationCoin()
    {
        if (stopActivating)
            return;

        // The timer starts at 0, so the first coin launches on the first frame and the next ones
        // every 0.1 s.
        timerInstCoins -= Time.unscaledDeltaTime;

        if (timerInstCoins <= 0)
        {
            // Only the first inactive coin is launched per tick. Coins that have arrived turn
            // inactive again and can be relaunched, so coinsActivated counts launches, not
            // distinct sprites.
            foreach (Coin coin in coins)
            {
                if (!coin.isActive)
                {
                    timerInstCoins = 0.1f;
                    coin.Init();
                    coinsActivated++;

                    if (coinsActivated >= totalCoinsToShow)
                    {
                        stopActivating = true;
                    }

                    return;
                }
            }
        }
    }

    void MoveCoinsActivated()
    {
        foreach (Coin coin in coins)
        {
            if (coin.isActive)
            {
                // Move returns false on arrival, which plays a sound and pulses the top bar icon, if
                // there was a top bar.
                if (!coin.Move())
                {
                    MonoBehaviorSingleton<AudioManager>.Instance.PlaySound("Coin");
                    if (iconTopBar != null)
                        iconTopBar.StartTransition();
                }
            }
        }
    }

    void AnimNumberTxt()
    {
        // The timer is normalized progress from 0 to 1 over duration, using unscaled time so a
        // paused timescale doesn't stop it.
        timerCoinsNum += Time.unscaledDeltaTime / duration;

        // Lerp clamps progress to [0,1] and the cast truncates. For example, 23 coins at progress
        // 0.5 shows 11.
        softCashGainedTextSmall.SetTags((int)Mathf.Lerp(0, totalCoins, timerCoinsNum));

        if (timerCoinsNum >= 1)
        {
            // Once progress reaches 1 the text is pinned to the exact total.
            softCashGainedTextSmall.SetTags(totalCoins);
        }
    }

    void OnDisable()
    {
        if (this.enabled)
        {
            genericTransition.TransitionEndEvent -= OnTransitionEnd;
        }
    }

    /// <summary>
    /// Each coin holds one sprite's flight from a jittered start to the top bar icon. Move resets
    /// the coin to its start so it can be launched again.
    /// </summary>
    private class Coin
    {
        RectTransform rectTransform;
        Vector3 startPos;
        Vector3 endPos;
        Vector3 dir;

        float vel;
        float accel = 1.5f;
        public bool isActive;

        public Coin(RectTransform rect, Vector2 endPos)
        {
            rectTransform = rect;
            // The start is nudged by a random offset up to 0.5 units, so coins don't stack
            // exactly.
            rectTransform.position = rectTransform.position + (Vector3)Random.insideUnitCircle * 0.5f;

            startPos = rect.position;
            this.endPos = endPos;

            // dir is not normalized, so speed scales with the distance to cover. Velocity grows by
            // 1.5 per second, so the fraction of the path covered is about 0.75·t², reaching the
            // target after roughly 1.15 s whatever the distance.
            dir = this.endPos - startPos;
        }

        public void Init()
        {
            rectTransform.gameObject.SetActive(true);
            isActive = true;
        }

        public bool Move()
        {
            vel += accel * Time.unscaledDeltaTime;
            rectTransform.position = rectTransform.position + vel * dir * Time.unscaledDeltaTime;

            float distance = Vector3.Distance(rectTransform.position, endPos);

            // Being within 0.1 units, or having moved past the target's y, both count as arrival.
            // The second test catches a frame that jumps beyond the target on an upward path.
            if (distance <= 0.1f || rectTransform.position.y > endPos.y)
            {
                rectTransform.gameObject.SetActive(false);
                isActive = false;
                rectTransform.position = startPos;
                vel = 0;
                return false;
            }
            return true;
        }
    }
}
