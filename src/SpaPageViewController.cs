using DG.Tweening;
using UnityEngine;

/// <summary>
/// Bella at the spa: tool n rubbed over its spots clears them, and its return after the last one
/// sets STEP_n once.
/// </summary>
public class SpaPageViewController : BaseView {
    public SpriteRenderer bella;
    public CollisionTriggerTool[] tools;

    Vector3 m_BellaPos;

    public void Init()
    {
        bella.sprite = BasePageManager.loadedSprite["Level6/bella.png"];
        // Bella waits at x 5.64 until ShowBella slides her back.
        m_BellaPos = bella.transform.localPosition;
        bella.transform.localPosition = new Vector3(5.64f, m_BellaPos.y, m_BellaPos.z);
        foreach (var t in tools)
        {
            t.drager.OnTweenOverAction += OnToolBack;
        }
    }

    public void ShowBella()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        bella.transform.DOLocalMoveX(m_BellaPos.x, 0.4f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Alpha drops 0.01 per call, so a spot fades out after about 90 calls.
    /// </summary>
    public void OnHoverSpot(CollisionTriggerTool tool)
    {
        SpriteRenderer sr = tool.currentCollider.GetComponent<SpriteRenderer>();
        Color col = sr.color;
        col.a -= 0.01f;
        sr.color = col;
        if (col.a < 0.1f)
        {
            Destroy(sr.gameObject);
            SpaPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.bounds.center;
            SpaPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
    }

    void OnToolBack(UGUIDrag drager)
    {
        CollisionTriggerTool tool = drager.GetComponent<CollisionTriggerTool>();
        if (System.Array.TrueForAll(tool.targets, t => t == null))
        {
            drager.OnTweenOverAction -= OnToolBack;
            SpaPageManager page = SpaPageManager.Instance;
            page.quanpingParticle.Play();
            switch (System.Array.IndexOf(tools, tool))
            {
                case 0: page.STEP_1 = true; break;
                case 1: page.STEP_2 = true; break;
                case 2: page.STEP_3 = true; break;
                case 3: page.STEP_4 = true; break;
                default: page.STEP_5 = true; break;
            }
            page.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }
}
