/*
 * Holds hunter and prey speeds and the gold spacing derived from them. Setting HunterSpeedY or
 * HunterPreySpeedDifference recomputes the dependent values: horizontal speeds, prey vertical
 * speed as hunter speed minus the difference, and goldDistance. HunterSpeedY also refreshes the
 * hunter animation speed. Values start low at Awake, are raised on entering Play unless in
 * tutorial, and are then stepped up by IncreaseDifficulty.
 */
using UnityEngine;

public class DifficultyAdjuster : MonoBehaviour
{

	private DifficultyAdjuster ()
	{
		Current = this;
	}

	public const float TileSetSpacing = 8f;
	public const float HunterSpeedYIncreasingStep = 0.2f;
	public const float HunterPreySpeedDifferenceIncreasingStep = 0.05f;

	float hunterSpeedY;
	float hunterSpeedX;

	float preySpeedY;
	float preySpeedX;

	[SerializeField] float hunterPreySpeedDifference;

	float goldDistance;



	public static DifficultyAdjuster Current { get; private set; }

	HunterRepresenter hunterRepresenter;

	void Awake ()
	{
		// HunterRepresenter.Current must exist before initialize, because the HunterSpeedY setter
		// calls into it.
		hunterRepresenter = HunterRepresenter.Current;

		initialize ();
		GameCommon currentGameCommon = GameCommon.Current;
		currentGameCommon.GameStateToPlay.AddListener (gameStateToPlay);
	}

	public float HunterSpeedY {
		get {
			return hunterSpeedY;
		}
		private set {
			hunterSpeedY = value;

			hunterSpeedX = SpeedXFromSpeedYForHunter (hunterSpeedY);
			preySpeedY = hunterSpeedY - hunterPreySpeedDifference;
			preySpeedX = SpeedXFromSpeedYForPrey (preySpeedY);
			calculateGoldDistance ();

			hunterRepresenter.Hunter.UpdateAnimationSpeed ();
		}
	}

	public float HunterSpeedX {
		get {
			return hunterSpeedX;
		}
	}

	public float PreySpeedY {
		get {
			return preySpeedY;
		}
	}

	public float PreySpeedX {
		get {
			return preySpeedX;
		}
	}

	public float HunterPreySpeedDifference {
		get {
			return hunterPreySpeedDifference;
		}
		private set {
			hunterPreySpeedDifference = value;
			preySpeedY = hunterSpeedY - hunterPreySpeedDifference;
			preySpeedX = SpeedXFromSpeedYForPrey (preySpeedY);
			calculateGoldDistance ();
		}
	}

	public float GoldDistance {
		get {
			return goldDistance;
		}
	}

	public float NextPreyDistanceToHunter {
		get {
			return goldDistance;
		}
	}

	float SpeedXFromSpeedYForHunter (float speedY)
	{
		// Horizontal speed scales linearly with vertical speed: at 6.08 vertical, the hunter moves
		// 8 × 0.9119999 ≈ 7.3 sideways.
		return 8f * 0.9119999f / (6.08f / speedY);
	}

	float SpeedXFromSpeedYForPrey (float speedY)
	{
		return 8.448f / (6.08f / speedY);
	}

	void calculateGoldDistance ()
	{
		// For example, speed 10 and difference 5 give 8 × 5 / 10 = 4; multiples are then added
		// until the value reaches at least 14, giving 16.
		float calculatedDistance = TileSetSpacing * hunterPreySpeedDifference / hunterSpeedY;

		goldDistance = calculatedDistance;

		// A zero difference leaves the distance at 0 and skips the loop, which could never grow
		// it.
		if (calculatedDistance == 0) {
			return;
		}
		while (goldDistance < 14) {
			goldDistance += calculatedDistance;
		}
	}

	void initialize ()
	{
		HunterSpeedY = 6.5f;
		HunterPreySpeedDifference = 0.0f;

	}

	void gameStateToPlay ()
	{
		if (GameCommon.Current.TutorialFlag) {
			return;
		}

		HunterSpeedY = 10f;
		HunterPreySpeedDifference = 5.0f;
	}

	public void IncreaseDifficulty ()
	{
		HunterSpeedY = hunterSpeedY + HunterSpeedYIncreasingStep;
		HunterPreySpeedDifference = hunterPreySpeedDifference + HunterPreySpeedDifferenceIncreasingStep;
	}

	public void SetHunterPreySpeedDifference (float value)
	{
		HunterPreySpeedDifference = value;
	}

	public void SetHunterSpeedY (float value)
	{
		HunterSpeedY = value;
	}
}
