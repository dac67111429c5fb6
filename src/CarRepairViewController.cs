using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The car to repair: tool n rubbed over its spots clears them, and its return after the last one
/// sets STEP_n once; a colour icon tints the car.
/// </summary>
public class CarRepairViewController : BaseView {
	public SpriteRenderer car;
	public CollisionTriggerTool[] tools;

	public void Init ()
	{
		car.sprite = loadedSprite ["Level4/car.png"];
		foreach (var t in tools) {
			t.drager.OnTweenOverAction += OnToolBack;
		}
	}

	/// <summary>
	/// Alpha drops 0.01 per call, so a spot fades out after about 90 calls.
	/// </summary>
	public void OnHoverSpot (CollisionTriggerTool tool)
	{
		SpriteRenderer sr = tool.currentCollider.GetComponent<SpriteRenderer> ();
		Color col = sr.color;
		col.a -= 0.01f;
		sr.color = col;
		if (col.a < 0.1f) {
			Destroy (sr.gameObject);
			CarRepairManager.Instance.togetherParticle.transform.position = tool.currentCollider.bounds.center;
			CarRepairManager.Instance.togetherParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0f);
		}
	}

	void OnToolBack (UGUIDrag drager)
	{
		CollisionTriggerTool tool = drager.GetComponent<CollisionTriggerTool> ();
		if (System.Array.TrueForAll (tool.targets, t => t == null)) {
			drager.OnTweenOverAction -= OnToolBack;
			CarRepairManager page = CarRepairManager.Instance;
			page.quanpingParticle.Play ();
			switch (System.Array.IndexOf (tools, tool)) {
			case 0: page.STEP_1 = true; break;
			case 1: page.STEP_2 = true; break;
			case 2: page.STEP_3 = true; break;
			case 3: page.STEP_4 = true; break;
			default: page.STEP_5 = true; break;
			}
			page.CheckLevelComplete (true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0f);
		}
	}

	public void ChangeCarColor (GameObject icon)
	{
		car.color = icon.GetComponent<Image> ().color;
	}
}
