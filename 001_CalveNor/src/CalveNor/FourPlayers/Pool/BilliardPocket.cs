/*
 * Handles a ball entering a pocket's 2D trigger. A ball slower than 0.3 plays the goal and ring
 * particle bursts, tinted for that ball. Every entering ball is then hidden and passed to
 * ControllerPool.BilliardInPocket with this pocket's transform, which handles scoring and turns.
 * The cue and black balls use the inspector colours, and coloured balls take a player side's badge
 * colour.
 */
using CalveNor.FourPlayers.Pool;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.FourPlayers.Pool;

public class BilliardPocket : MonoBehaviour
{
	public ControllerPool controllerPool;

	public ParticleSystem pocketGoalParticle;

	public ParticleSystem pocketRingParticle;

	public Color whiteParticleColor = default(Color);

	public Color blackParticleColor = default(Color);

	private ParticleSystem.MainModule pocketGoalMain;

	private ParticleSystem.MainModule pocketRingMain;

	private void Start()
	{
		if (pocketGoalParticle)
		{
			pocketGoalMain = pocketGoalParticle.main;
		}
		if (pocketRingParticle)
		{
			pocketRingMain = pocketRingParticle.main;
		}
	}

	/// <summary>
	/// White and Red map to the left badge and Blue and Green to the right. Any other type, such as
	/// Yellow, stays PlayerBadge.None and gets whatever BadgeColor returns for it.
	/// </summary>
	private Color GetPlayerColorByBilliard(BilliardType billiard)
	{
		PlayerBadge playerBadge = PlayerBadge.None;
		switch (billiard)
		{
		case BilliardType.White:
		case BilliardType.Red:
			playerBadge = PlayerBadge.PlayerLeft;
			break;
		case BilliardType.Blue:
		case BilliardType.Green:
			playerBadge = PlayerBadge.PlayerRight;
			break;
		}
		return ControllerPool.BadgeColor(playerBadge);
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		// Only slow arrivals get the particle effect. A fast ball skips it but is still
		// deactivated and reported below.
		if (collider.GetComponent<Rigidbody2D>().linearVelocity.magnitude < 0.3f)
		{
			Billiard component = collider.GetComponent<Billiard>();
			if (pocketGoalParticle)
			{
				Color color = ((component.billiardType == BilliardType.White) ? whiteParticleColor : ((component.billiardType != BilliardType.Black) ? GetPlayerColorByBilliard(component.billiardType) : blackParticleColor));
				ParticleSystem.MainModule main = pocketGoalParticle.main;
				main.startColor = new ParticleSystem.MinMaxGradient(color);
				pocketGoalParticle.Play();
			}
			if (pocketRingParticle)
			{
				Color color2 = ((component.billiardType == BilliardType.White) ? whiteParticleColor : ((component.billiardType != BilliardType.Black) ? GetPlayerColorByBilliard(component.billiardType) : blackParticleColor));
				ParticleSystem.MainModule main2 = pocketRingParticle.main;
				main2.startColor = new ParticleSystem.MinMaxGradient(color2);
				pocketRingParticle.Play();
			}
		}
		collider.gameObject.SetActive(false);
		controllerPool.BilliardInPocket(collider.GetComponent<Billiard>(), transform);
	}
}
