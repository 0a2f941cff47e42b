/*
 * Drives whole skirmishes through a Play harness to check the in-game menu, recruiting, building,
 * combat, range, economy, camera, abilities and lanes. Each test opens its own Play in a using
 * block, starts a map with Skirmish, and then feeds Do scripted steps of clicks, pointer moves,
 * presses, scrolls and waits in seconds or frames. Between steps it reads the two Spawner sides
 * from Play.Side (true for the player, false for the enemy) and checks their credits, energy and
 * spawned lists. Waits for slow outcomes are bounded loops that stop early once the condition
 * holds, so a missing outcome fails the next assert instead of hanging.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
	[Fact]
	public void InGameMenuPausesSwitchesSurrendersAndLeaves()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			play.Do("click btn_Hurler", "seconds 2", "click btn_Menu");
			// Opening the menu must stop game time and reuse the victory text to show the paused
			// state.
			Assert.Equal(0, Time.timeScale);
			Assert.Equal("paused", Play.Text("txt_Victory"));

			play.Do("click btn_MenuMusic", "click btn_MenuSound", "click btn_ToggleTooltips");
			Assert.Equal(0, PlayerPrefs.GetInt("Music"));
			Assert.Equal(0, AudioListener.volume);
			Assert.Equal(0, PlayerPrefs.GetInt("showToolTips"));
			// The tooltip toggle's icon colour is read off the InGameMenu instance in the scene
			// after the toggle.
			Assert.Equal(new Color(255, 0, 0, 255), Object.FindObjectOfType<InGameMenu>().btn_ToggleTooltipsIcon.color);
			// A second click on the menu button closes it, restoring time scale 1 and hiding the
			// text again.
			play.Do("click btn_Menu");
			Assert.Equal(1, Time.timeScale);
			Assert.False(Play.Find("txt_Victory").GetComponent<Text>().enabled);

			// The first fort in the player's list is taken to be the starting fort, and the hurler
			// is the one recruited above.
			Spawner local = Play.Side(true), enemy = Play.Side(false);
			SnowFort fort = (SnowFort)local.spawnedSnowForts[0];
			Soldier hurler = (Soldier)local.spawnedSoldiers[0];
			play.Do("click btn_Menu", "click btn_Surrender", "seconds 1");
			// A destroyed Unity object compares equal to null, so either a removed or a dying
			// hurler passes.
			Assert.True(hurler == null || hurler.dieing);
			// Surrendering hands the fort to the enemy: both its faction and its list membership
			// change.
			Assert.Equal(enemy.faction, fort.faction);
			Assert.Contains(fort, enemy.spawnedSnowForts.ToArray());

			play.Do("click btn_Menu", "click btn_LeaveGame");
			Assert.Equal("Main", EngineHost.CurrentScene);
		}
	}

	[Fact]
	public void RecruitingSpendsCreditsWaitsForCooldownsAndStopsAtTheCap()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			Spawner local = Play.Side(true);
			int credits = local.credits;
			play.Do("click btn_Hurler", "frames 4");
			// A hurler costs 125 here; four frames are enough for the spend and the count label to
			// update.
			Assert.Equal(credits - 125, local.credits);
			Assert.Equal("1 / 4 soldiers", Play.Text("txt_SoldierCount"));
			Soldier hurler = (Soldier)local.spawnedSoldiers[0];
			play.Do("seconds 2");
			// After two seconds the hurler stands at a greater x than its spawner, so the player's
			// soldiers advance towards +x.
			Assert.True(hurler.transform.position.x > local.transform.position.x);

			// The hurler waits 5 seconds; the others only the second every recruit holds.
			Assert.Contains("can't be clicked", play.Do("click btn_Hurler"));
			// The second hurler click comes 2 + 1.2 + 3.5 = 6.7 seconds after the first, past its
			// 5-second wait; the last 1.2 seconds let that recruit appear.
			play.Do("click btn_Defender", "seconds 1.2", "click btn_Builder", "seconds 3.5", "click btn_Hurler", "seconds 1.2");
			Assert.Equal("4 / 4 soldiers", Play.Text("txt_SoldierCount"));
			// With four of four soldiers the cap blocks even a recruit without a cooldown.
			Assert.False(Play.Find("btn_Defender").GetComponent<Button>().interactable);
			Assert.Equal(4, local.spawnedSoldiers.Count);
		}
	}
}

public class BuildingTests
{
	/// <summary>
	/// Reads the colour of the first block's placeholder, which the preview uses to show whether
	/// the spot is valid.
	/// </summary>
	static Color Tint(SnowFort fort) { return fort.blocks[0].blockPlaceholder.GetComponent<SpriteRenderer>().color; }

	[Fact]
	public void FortIsPlacedWhereValidBuiltByBuildersThenItsSlotsAndUpgradeWork()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			Spawner local = Play.Side(true);
			play.Do("click btn_Snowfort", "move -37 3", "frames 35");
			SnowFort preview = local.currentSelection.GetComponent<SnowFort>();
			// At x -37 the preview shows one tint and at x -20 another, which the test treats as
			// the invalid and the valid spot.
			Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), Tint(preview));
			play.Do("move -20 3", "frames 2");
			Assert.Equal(new Color32(255, 210, 26, 220), Tint(preview));

			int credits = local.credits;
			play.Do("press", "frames 2");
			Assert.Equal(credits - 250, local.credits);
			// Index 1 because index 0 holds the fort the side starts with; the placed fort costs
			// 250 and is not built yet.
			SnowFort fort = (SnowFort)local.spawnedSnowForts[1];
			Assert.Equal(-20, fort.transform.position.x, 1);
			Assert.False(fort.built);

			play.Do("click btn_Builder");
			// A builder must finish it within 90 one-second steps.
			for(int i = 0; i < 90 && !fort.built; i++) play.Do("seconds 1");
			Assert.True(fort.built);

			play.Do("point SnowFort(Clone)#3", "click btn_Slot1");
			Assert.False(fort.slots[0].closed);
			credits = local.credits;
			// Upgrading costs 100, raises the level to 2 and clears built, and block 10 becomes
			// active for the larger fort.
			play.Do("click btn_Upgrade");
			Assert.Equal(2, fort.level);
			Assert.Equal(credits - 100, local.credits);
			Assert.False(fort.built);
			Assert.True(fort.blocks[10].active);
		}
	}

	[Fact]
	public void SnowmanIsBuiltAndItsDetonationTakesOutNearbyEnemies()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			Spawner local = Play.Side(true), enemy = Play.Side(false);
			play.Do("click btn_Snowman", "move -25 3", "frames 35", "press", "frames 2", "click btn_Builder");
			Snowman snowman = (Snowman)local.spawnedSnowmen[0];
			for(int i = 0; i < 90 && !snowman.built; i++) play.Do("seconds 1");
			Assert.True(snowman.built);

			Soldier near = null;
			// Waits up to 300 seconds for a living enemy within 5 units of the snowman on the x
			// axis.
			for(int i = 0; i < 300 && near == null; i++)
			{
				play.Do("seconds 1");
				foreach(Soldier s in enemy.spawnedSoldiers)
					if(s != null && s.health > 0 && Mathf.Abs(s.transform.position.x - snowman.transform.position.x) <= 5) near = s;
			}
			Assert.NotNull(near);
			int credits = local.credits;
			play.Do("point Snowman(Clone)", "click btn_Detonate");
			// Detonation costs 300 and destroys the snowman; the nearby enemy must be gone or at
			// zero health.
			Assert.Equal(credits - 300, local.credits);
			Assert.True(snowman == null);
			Assert.True(near == null || near.health <= 0);
		}
	}
}

public class CombatTests
{
	[Fact]
	public void SoldiersFightToADeathGainExperienceAndArePromoted()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			Spawner local = Play.Side(true), enemy = Play.Side(false);
			play.Do("click btn_Hurler", "seconds 1.2", "click btn_Defender");
			Soldier veteran = null;
			bool death = false;
			// Runs until both a local soldier is ready for promotion and any soldier on either
			// side is dying or already removed (a null entry).
			for(int i = 0; i < 240 && (veteran == null || !death); i++)
			{
				play.Do("seconds 1");
				foreach(Soldier s in local.spawnedSoldiers)
					if(s != null && s.health > 0 && s.readyForPromotion()) veteran = s;
				foreach(Spawner side in new[] { local, enemy })
					foreach(Soldier s in side.spawnedSoldiers)
						if(s == null || s.dieing) death = true;
			}
			Assert.True(death);
			Assert.NotNull(veteran);

			// Scrolling first brings the veteran on screen so the click can reach it.
			play.ScrollTo(veteran.transform.position.x);
			play.Do("click " + Play.NameOf(veteran.gameObject), "frames 2");
			Assert.Equal(veteran.gameObject, local.currentSelection);
			int credits = local.credits, maxHealth = veteran.maxHealth;
			play.Do("click btn_UpgradeHealth");
			Assert.Equal(2, veteran.level);
			// The health upgrade raises the level to 2 and max health by exactly 1 for 100
			// credits.
			Assert.Equal(maxHealth + 1, veteran.maxHealth);
			Assert.Equal(credits - 100, local.credits);
			Assert.NotNull(Object.FindObjectOfType<PromotionIndicator>());
		}
	}
}

public class RangeTests
{
	[Fact]
	public void SoldiersSeeEnemiesAheadOfThemAndNotBehindWhateverTheHeight()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			Spawner local = Play.Side(true), enemy = Play.Side(false);
			play.Do("click btn_Catapult", "seconds 1.2", "click btn_Hurler");
			// The third recruit waits until the side can afford a defender, for at most 60
			// seconds.
			for(int i = 0; i < 60 && local.credits < local.defenderCost; i++) play.Do("seconds 1");
			play.Do("click btn_Defender", "frames 1");
			Assert.Equal(3, local.spawnedSoldiers.Count);
			for(int i = 0; i < 60 && enemy.spawnedSoldiers.Count == 0; i++) play.Do("seconds 1");
			Transform target = ((Soldier)enemy.spawnedSoldiers[0]).transform;
			// Each of them 3 units higher than the enemy on its lane, 2 before it and then 2 past it.
			foreach(Soldier s in local.spawnedSoldiers)
			{
				// Placed 2 units behind the enemy on x and 3 above it, each soldier must see it; 2
				// units past it, never.
				s.transform.position = target.position + new Vector3(-2, 3, 0);
				Assert.True(s.checkForEnemyInRange(), s.name);
				s.transform.position = target.position + new Vector3(2, 3, 0);
				Assert.False(s.checkForEnemyInRange(), s.name);
			}
		}
	}
}

public class EconomyAndCameraTests
{
	[Fact]
	public void IncomeComesEveryFiveSecondsFromBuiltStructuresAndEnergyRegenerates()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			Spawner local = Play.Side(true);
			float energy = local.currentEnergy;
			int credits = local.credits;
			play.Do("seconds 10.1");
			// Over 10.1 seconds two 15-credit ticks arrive, so income comes every 5 seconds, and
			// the credits label shows the same value.
			Assert.Equal(credits + 2 * 15, local.credits);
			Assert.Equal(local.credits.ToString(), Play.Text("txt_Credits"));
			// About 10 energy in 10 seconds is 1 a second; the bar is 2 pixels wide per point of
			// energy.
			Assert.InRange(local.currentEnergy - energy, 9.5f, 10.5f);
			Assert.Equal(local.currentEnergy * 2, Play.Find("CurrentEnergy").GetComponent<RectTransform>().sizeDelta.x, 1);

			// A built snowman adds 15 credits a tick, 10 energy and 1 energy a second.
			play.Do("click btn_Snowman", "move -25 3", "frames 35", "press", "frames 2", "click btn_Builder");
			Snowman snowman = (Snowman)local.spawnedSnowmen[0];
			for(int i = 0; i < 90 && !snowman.built; i++) play.Do("seconds 1");
			Assert.True(snowman.built);
			int before = local.credits;
			// The first loop waits for a tick so the second measures one whole tick: 15 base plus
			// 15 from the snowman is 30.
			for(int i = 0; i < 300 && local.credits == before; i++) play.Do("frames 1");
			before = local.credits;
			for(int i = 0; i < 300 && local.credits == before; i++) play.Do("frames 1");
			Assert.Equal(before + 30, local.credits);
			energy = local.currentEnergy;
			play.Do("seconds 3");
			// Over 3 seconds the gain is about 6, the base 1 a second plus 1 from the snowman.
			Assert.InRange(local.currentEnergy - energy, 5.5f, 6.5f);
		}
	}

	[Fact]
	public void CameraStartsOnThePlayersSidePansAtTheEdgeAndZoomsWithinBounds()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			Camera cam = Camera.main;
			Assert.Equal(-28, cam.transform.position.x, 1);
			play.ScrollTo(40);
			Assert.Equal(28, cam.transform.position.x, 1);

			play.Do("scroll 1");
			Assert.Equal(10, cam.orthographicSize);
			play.Do("scroll -1", "scroll -1");
			Assert.Equal(9, cam.orthographicSize);
		}
	}
}

public class AbilityTests
{
	/// <summary>
	/// Returns the first living soldier below full health, or null when none is hurt.
	/// </summary>
	static Soldier Damaged(Spawner side)
	{
		foreach(Soldier s in side.spawnedSoldiers)
			if(s != null && s.health > 0 && s.health < s.maxHealth) return s;
		return null;
	}

	[Fact]
	public void EnergyBarShowsTheCostAndTheSledCarriesSoldiersForward()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			Spawner local = Play.Side(true);
			play.Do("point btn_RequestTransport", "frames 4");
			Assert.True(Play.Find("NotEnoughEnergyWarning").GetComponent<Text>().enabled);
			// At 2 pixels per point, a width of 200 shows the projected cost against a bar of 100
			// energy.
			Assert.Equal(200, Play.Find("ProjectedEnergy").GetComponent<RectTransform>().sizeDelta.x);
			play.Do("point btn_Hurler", "frames 4");
			Assert.False(Play.Find("NotEnoughEnergyWarning").GetComponent<Text>().enabled);

			play.Do("click btn_Hurler", "seconds 1.2", "click btn_Defender");
			// Builds energy up to 98 before the builder is recruited, so the sled can be requested
			// at once.
			for(int i = 0; i < 200 && local.currentEnergy < 98; i++) play.Do("seconds 1");
			play.Do("click btn_Builder", "seconds 2.2");
			// The last entry in the spawned list is the builder just recruited, which is expected
			// to board.
			Soldier rider = (Soldier)local.spawnedSoldiers[local.spawnedSoldiers.Count - 1];
			play.Do("click btn_RequestTransport");
			Assert.NotNull(Object.FindObjectOfType<Sled>());
			for(int i = 0; i < 100 && !rider.ridingSled; i++) play.Do("frames 5");
			Assert.True(rider.ridingSled);
			float boarded = rider.transform.position.x;
			for(int i = 0; i < 60 && rider != null && rider.ridingSled; i++) play.Do("seconds 1");
			// The rider must end more than 5 units ahead of where it boarded, or be gone.
			Assert.True(rider == null || rider.transform.position.x > boarded + 5);
		}
	}

	[Fact]
	public void MedicWalksOutAndHealsAHurtSoldier()
	{
		// A game whose hurt soldier lives until the medic comes.
		using(Play play = new Play(4))
		{
			play.Skirmish("btn_WideOpen");
			Spawner local = Play.Side(true);
			play.Do("click btn_Hurler", "seconds 1.2", "click btn_Defender", "seconds 40", "click btn_Hurler");
			Soldier hurt = null;
			// Waits until a soldier is hurt and the side has the medic's energy, for at most 200
			// seconds.
			for(int i = 0; i < 200 && (hurt == null || local.currentEnergy < local.medicEnergyCost); i++)
			{
				play.Do("seconds 1");
				hurt = Damaged(local);
			}
			float energy = local.currentEnergy;
			play.Do("click btn_RequestMedic");
			// Calling the medic costs 80 energy, compared to zero decimal places.
			Assert.Equal(energy - 80, local.currentEnergy, 0);
			// The medic heals the hurt soldiers it reaches; one that falls first gives way to the next.
			Dictionary<Soldier, int> lowest = new Dictionary<Soldier, int>();
			bool healed = false;
			for(int i = 0; i < 60 && !healed; i++)
			{
				// The condition given to Hold is never met, so each pass runs its full limit.
				play.Hold(local, () => false, 1);
				foreach(Soldier s in local.spawnedSoldiers)
				{
					if(s == null || s.health <= 0) continue;
					// A soldier counts as healed once its health rises above the lowest value
					// recorded for it; new soldiers are only recorded, not judged.
					healed |= lowest.ContainsKey(s) && s.health > lowest[s];
					lowest[s] = lowest.ContainsKey(s) ? System.Math.Min(lowest[s], s.health) : s.health;
				}
			}
			Assert.True(healed);
		}
	}

	/// <summary>
	/// Returns the first living soldier that is attacking or loading, or null.
	/// </summary>
	static Soldier Fighting(Spawner side)
	{
		foreach(Soldier s in side.spawnedSoldiers)
			if(s != null && s.health > 0 && (s.attacking || s.loading)) return s;
		return null;
	}

	/// <summary>
	/// Selects the first living player soldier by scrolling to it and clicking it; returns null if
	/// none lives.
	/// </summary>
	static Soldier Select(Play play, Spawner local)
	{
		foreach(Soldier s in local.spawnedSoldiers)
		{
			if(s == null || s.health <= 0) continue;
			play.ScrollTo(s.transform.position.x);
			play.Do("click " + Play.NameOf(s.gameObject), "frames 2");
			return s;
		}
		return null;
	}

	[Fact]
	public void EmergencyPromotionAndFlashFreezeWorkOnTheSelectedSoldier()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			Spawner local = Play.Side(true), enemy = Play.Side(false);
			play.Hold(local, () => local.currentEnergy >= 61, 100);
			Soldier soldier = Select(play, local);
			Assert.Equal(soldier.gameObject, local.currentSelection);
			play.Do("frames 4", "click btn_EmergencyFieldPromotion");
			// The emergency promotion makes the soldier ready at once, and the snowball upgrade
			// then lifts it to level 2.
			Assert.True(soldier.readyForPromotion());
			play.Do("click btn_UpgradeSnowballs");
			Assert.Equal(2, soldier.level);

			// Flash freeze on a soldier that has an enemy in range.
			play.Hold(local, () => local.currentEnergy >= 51 && Fighting(local) != null, 200);
			soldier = Fighting(local);
			play.ScrollTo(soldier.transform.position.x);
			play.Do("click " + Play.NameOf(soldier.gameObject), "frames 4", "click btn_FlashFreeze");
			Assert.True(soldier.flashFreeze);
			Assert.True(soldier.ammunition.flashFreeze);
			bool frozen = false;
			for(int i = 0; i < 60 && !frozen; i++)
			{
				play.Do("frames 10");
				foreach(Soldier s in enemy.spawnedSoldiers)
					if(s != null && s.frozen > -1) frozen = true;
			}
			Assert.True(frozen);
		}
	}

	[Fact]
	public void PiercingColdLastsFifteenSeconds()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_WideOpen");
			Spawner local = Play.Side(true);
			// Three built snowmen raise the most energy to 127, over the 120 that piercing cold costs.
			play.Do("click btn_Builder", "seconds 1.2");
			foreach(string x in new[] { "-25", "-30", "-20" })
			{
				// Each snowman costs 250, so the side waits until it can pay before placing the
				// next one.
				play.Hold(local, () => local.credits >= 250, 60, 250);
				play.Do("click btn_Snowman", "move " + x + " 3", "frames 35", "press", "seconds 1");
			}
			Assert.Equal(3, local.spawnedSnowmen.Count);
			play.Hold(local, () => local.currentEnergy >= local.piercingColdEnergyCost, 200);
			Soldier soldier = Select(play, local);
			play.Do("click btn_PiercingCold", "seconds 1");
			// Piercing cold sets a positive counter that returns to -1 after 15 seconds, taking
			// the ammunition flag with it.
			Assert.True(local.piercingColdActive > 0);
			Assert.True(soldier.ammunition.piercingCold);
			play.Do("seconds 15");
			Assert.Equal(-1, local.piercingColdActive);
			Assert.False(soldier.ammunition.piercingCold);
		}
	}
}

public class LaneTests
{
	[Fact]
	public void PathControlSendsSoldiersUpToTheOtherLaneAndCatapultsHoldOnCommand()
	{
		using(Play play = new Play())
		{
			play.Skirmish("btn_TwoHills");
			Spawner local = Play.Side(true);
			play.Do("click btn_PathControl0");
			// The first path control button sets its start marker and the lane indicator to
			// direction 1.
			Assert.Equal(1, Play.Find("pathControlStartMarker0-0").GetComponent<PathControlBoundaryMarker>().currentDirection);
			Assert.Equal(1, Play.Find("DirectionIndicator0").GetComponent<Animator>().GetInteger("Lane"));

			play.Do("click btn_Catapult", "seconds 1.2", "click btn_Hurler");
			Soldier catapult = (Soldier)local.spawnedSoldiers[0], hurler = (Soldier)local.spawnedSoldiers[1];
			play.Do("seconds 3", "click " + Play.NameOf(catapult.gameObject), "frames 2");
			// The catapult movement button toggles holding on and off.
			play.Do("click btn_CatapultMovement");
			Assert.True(catapult.GetComponent<Catapult>().holdingPosition);
			play.Do("click btn_CatapultMovement");
			Assert.False(catapult.GetComponent<Catapult>().holdingPosition);

			for(int i = 0; i < 60 && hurler.currentLane != 1; i++) play.Do("seconds 1");
			Assert.Equal(1, hurler.currentLane);
			play.Do("seconds 2");
			// Once on lane 1, two seconds later the hurler stands at height 4.
			Assert.Equal(4, hurler.transform.position.y, 1);
		}
	}
}
