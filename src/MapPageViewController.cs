/*
 * Builds the level map. Road nodes under roadLvs stand for levels in order, so level n is child
 * n-1, and the sign marks the player's level. Awake hides every node and opens the unlocked ones.
 * Init sets textures and marks the current and newly unlocked nodes, and ShowAnim then pops the
 * nodes in; this order matters, because Awake would otherwise overwrite Init's gray mark. A click
 * on a node either loads that level at once or walks the sign along m_PathNodes through Move,
 * after which LoadNextLv saves the choice and starts loading.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MapPageViewController : MonoBehaviour
{
    /// <summary>
    /// Zoomed to 1.3 over three seconds while the chosen level loads.
    /// </summary>
    public Transform container;

    public Transform animsContainer;

    public SpriteRenderer bg;

    public Material animMat;

    public Transform roadLvs;

    public Sprite mapStatusGray;
    public Sprite mapStatusUnlocked;
    public Sprite mapStatusCurrent;
    public Sprite mapStatusClick;

    public Transform sign;

    /// <summary>
    /// Set only when Init takes a freshly unlocked level from the shared data; ShowAnim then plays
    /// its reveal.
    /// </summary>
    private bool m_HaveUnlockMap;

    /// <summary>
    /// 1-based level number of that freshly unlocked node.
    /// </summary>
    private int m_CurrentUnlockMap;

    /// <summary>
    /// 游戏存档，记录当前玩家所在的关卡
    /// </summary>
    private int m_CurrentLv;

    /// <summary>
    /// 点击的下一关
    /// </summary>
    private int m_NextLv;

    /// <summary>
    /// Nodes still to visit, in visiting order; Move takes them from the front one at a time.
    /// </summary>
    private List<Transform> m_PathNodes = new List<Transform>();

    void Awake()
    {
        // Nodes start at zero scale so ShowAnim can pop each one in.
        for (int i = 0, len = roadLvs.childCount; i < len; i++)
        {
            var node = roadLvs.GetChild(i);
            node.localScale = Vector3.zero;
        }

        var unlockLv = UnlockManager.instance.GetUnlockMapLevel();
        // Levels 1 to unlockLv map to children 0 to unlockLv-1; for example, unlockLv 3 opens the
        // first three nodes, and the rest keep their scene sprite and collider state.
        for (int i = 0; i < unlockLv; i++)
        {
            var node = roadLvs.GetChild(i);
            node.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            node.GetComponent<Collider2D>().enabled = true;
        }
        sign.localScale = Vector3.zero;
        m_CurrentLv = UnlockManager.currentLv;
        // Assumes currentLv is at least 1, since level n sits at child n-1.
        sign.position = roadLvs.GetChild(m_CurrentLv -1).position;
    }

    public void Init()
    {
        animMat.mainTexture = BasePageManager.loadedTexture2D["MapPage/Map_tex.png"];
        bg.sprite = BasePageManager.loadedSprite["MapPage/bj.jpg"];
        roadLvs.GetChild(UnlockManager.currentLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusCurrent;

        if (BasePageManager.sharedData.ContainsKey("UnlockedMap"))
        {
            m_CurrentUnlockMap = (int)BasePageManager.sharedData["UnlockedMap"];
            // The key is removed so the reveal plays for this entry only, not each time the map
            // opens again.
            BasePageManager.sharedData.Remove("UnlockedMap");
            m_HaveUnlockMap = true;
            var node = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            // Grayed and unclickable until ShowAnim reveals it.
            node.GetComponent<SpriteRenderer>().sprite = mapStatusGray;
            node.GetComponent<Collider2D>().enabled = false;
        }
    }

    public System.Collections.IEnumerator ShowAnim()
    {
        for (int i = 0, len = roadLvs.childCount; i < len; i++)
        {
            var node = roadLvs.GetChild(i);
            // Each node grows to 0.5 over 0.5 s, and the nodes start 0.1 s apart, so their growths
            // overlap; ten nodes take about 1 s to all start.
            node.DOScale(0.5f, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
        }
        if (m_HaveUnlockMap)
        {
            var node = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            node.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            node.GetComponent<Collider2D>().enabled = true;
            // The particle plays at the node's first child, so each node that can be revealed
            // needs one.
            MapPageManager.Instance.togetherParticle.transform.position = node.GetChild(0).position;
            MapPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
        AudioManager.Instance.PlaySoundEffect("UI/show");
        sign.DOScale(0.5f, 0.4f).SetEase(Ease.OutBack);
    }

    private void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_itemplus");
        // The level number is read from the object's name after its first character; if that
        // remainder is "4", this gives level 4, and a non-numeric remainder makes int.Parse throw.
        m_NextLv = int.Parse(evt.pointerOnObject.name.Substring(1));
        MapPageManager.Instance.togetherParticle.transform.position = evt.pointerOnObject.transform.GetChild(0).position;
        MapPageManager.Instance.togetherParticle.Play();
        var s = DOTween.Sequence();
        var originScale = new Vector3(0.5f, 0.5f, 1f);
        var dis = 0.13f;
        var duration = 0.5f;
        // Squash and stretch around the resting 0.5 scale: 0.63 by 0.37 for 0.125 s, then 0.37 by
        // 0.63 for 0.125 s, then back to 0.5 in about 0.167 s.
        s.Append(evt.pointerOnObject.transform.DOScale(new Vector3(originScale.x + dis, originScale.y - dis, 1f), duration / 4));
        s.Append(evt.pointerOnObject.transform.DOScale(new Vector3(originScale.x - dis, originScale.y + dis, 1f), duration / 4));
        s.Append(evt.pointerOnObject.transform.DOScale(new Vector3(originScale.x, originScale.y, 1f), duration / 3));
        s.Play();
        if (m_NextLv == m_CurrentLv)
        {
            roadLvs.GetChild(m_NextLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusClick;
            LoadNextLv();
        }
        else
        {
            // The path covers both ends; going from level 2 to 5 it holds children 1 to 4 (levels
            // 2, 3, 4, 5), so the sign first settles on its own node.
            var start = Mathf.Min(m_CurrentLv, m_NextLv);
            var end = Mathf.Max(m_CurrentLv, m_NextLv);
            m_PathNodes.Clear();
            for (int i = start - 1; i < end; i++)
            {
                var node = roadLvs.GetChild(i);
                m_PathNodes.Add(node);
            }
            if (m_NextLv < m_CurrentLv)
            {
                // Going back, say from 5 to 2, the same span is walked as 5, 4, 3, 2.
                m_PathNodes.Reverse();
            }
            // The old node loses its current mark while the sign walks away.
            roadLvs.GetChild(m_CurrentLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            StartCoroutine(Move());
        }
    }

    private System.Collections.IEnumerator Move()
    {
        if (m_PathNodes.Count > 0)
        {
            var node = m_PathNodes[0];
            m_PathNodes.RemoveAt(0);
            // Kills the pop-in scale tween or any earlier move still on the sign before starting
            // the next move.
            sign.DOKill();
            yield return sign.DOMove(node.position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();
            // Each step starts a fresh coroutine instead of looping; every node costs 0.5 s, so
            // four nodes take about 2 s.
            StartCoroutine(Move());
        }
        else
        {
            // The sign's level becomes the chosen one only after the last node is reached.
            m_CurrentLv = m_NextLv;
            roadLvs.GetChild(m_NextLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusClick;
            LoadNextLv();
        }
    }

    private void LoadNextLv()
    {
        string nextPageName = "Level1";
        // Levels 2 to 6 get matching page names; any other number, including 1, falls back to
        // Level1.
        if (m_NextLv == 2) { nextPageName = "Level2"; }
        else if (m_NextLv == 3) { nextPageName = "Level3"; }
        else if (m_NextLv == 4) { nextPageName = "Level4"; }
        else if (m_NextLv == 5) { nextPageName = "Level5"; }
        else if (m_NextLv == 6) { nextPageName = "Level6"; }
        // Progress is stored before loading starts.
        UnlockManager.currentLv = m_NextLv;
        UnlockManager.instance.SaveCurrentlv();
        container.DOScale(1.3f, 3f);
        Loading.Create(nextPageName, 1f);
    }
}
