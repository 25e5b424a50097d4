/*
 * Runs the scripted first-play walkthrough as one coroutine that shows pointers, speech bubbles,
 * meters and room changes through the UIManager on the same object, reporting each step to
 * analytics. The coroutine runs step 5, waits for the spawned loot box to open, then for each
 * later step polls tutorialStep until it equals the next number before calling the matching
 * TutorialStepN method. Other code moves the walkthrough on by calling NextTutorialStep or
 * SetTutorialStep, so this counter is the state shared with callers. The last step stores a
 * completion flag in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by the pointer IDs passed to ChangeTutorialPointer and DisablePointer; the steps use
	/// IDs up to 14, so the array needs at least 15 entries or those calls throw.
	/// </summary>
	public GameObject[] tutorialPointers;
	/// <summary>
	/// Index of the pointer last shown by ChangeTutorialPointer. It starts at 0, so the first
	/// switch hides pointer 0.
	/// </summary>
	private int currentPointerID;
	private UIManager uimanager;
	private FoodUIManager foodUIManager;
	private GameObject lootBox;
	/// <summary>
	/// Starts at 6 because the coroutine's first wait after the intro is for the value 7, which the
	/// first NextTutorialStep call produces.
	/// </summary>
	private int tutorialStep = 6;
	/// <summary>
	/// UIManager and FoodUIManager must sit on this same GameObject, since GetComponent searches
	/// only this object.
	/// </summary>
	void Awake()
	{
		uimanager = GetComponent<UIManager>();
		foodUIManager = GetComponent<FoodUIManager>();
	}
	public void startTutorial()
	{
		print("startTutorial");
		// Started by name, so StopCoroutine("Tutorial") can stop it.
		StartCoroutine("Tutorial");
	}

	/// <summary>
	/// Each wait compares with one exact value, so callers must advance the counter one step at a
	/// time or set exactly the awaited number. For example, if the coroutine waits for 8 and the
	/// counter jumps from 7 to 9, it never matches 8 again.
	/// </summary>
	IEnumerator Tutorial()
	{
		// Step 5 creates lootBox, so it has to run before the loop below reads it.
		TutorialStep5();

		// Polls ten times a second instead of every frame.
		while (!lootBox.GetComponent<LootBox>().isOpened)
		{
			yield return new WaitForSeconds(.1f);
		}
		// The 4 s and then 2 s pauses give time between the box opening, the greeting bubble and
		// the hunger prompt.
		yield return new WaitForSeconds(4);
		PreTutorialStep6();
		yield return new WaitForSeconds(2);
		TutorialStep6();
		while (tutorialStep != 7)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep7();
		while (tutorialStep != 8)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep8();
		while (tutorialStep != 9)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep9();
		while (tutorialStep != 10)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep10();
		while (tutorialStep != 11)
		{
			yield return new WaitForSeconds(.1f);
		}
		yield return new WaitForSeconds(1);
		TutorialStep11();
		while (tutorialStep != 12)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep12();
		while (tutorialStep != 13)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep13();
		while (tutorialStep != 14)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep14();
		while (tutorialStep != 15)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep15();
		while (tutorialStep != 16)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep16();
		while (tutorialStep != 17)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep17();
		while (tutorialStep != 18)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep18();
		// This wait yields null, so it checks the counter every frame instead of every 0.1 s.
		while (tutorialStep != 19)
		{
			yield return null;
		}

		TutorialStep19();
		print("TutorialStep19");

		while (tutorialStep != 20)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep20();
		while (tutorialStep != 21)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep21();
		while (tutorialStep != 22)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep22();
		while (tutorialStep != 23)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep23();
		while (tutorialStep != 24)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep24();
		while (tutorialStep != 25)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep25();
		while (tutorialStep != 26)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep26();
		while (tutorialStep != 27)
		{
			yield return new WaitForSeconds(.1f);
		}
		TutorialStep27();
		// After step 27 the coroutine ends, and later counter changes have no effect here.
		yield return null;
	}

	private void TutorialStep0()
	{
	}
	private void TutorialStep1()
	{
	}
	private void TutorialStep2()
	{
	}

	void TutorialStep3()
	{
		uimanager.DisableAllUI();
		uimanager.smooshy.SetActive(false);
		uimanager.gdprPopUp.SetActive(true);
	}

	void TutorialStep4()
	{
		uimanager.DisableAllUI();
		uimanager.smooshy.SetActive(false);
		uimanager.agePopUp.SetActive(true);
	}

	/// <summary>
	/// Opens in the living room: it sets position index 3, the HappyScreen background and light 3,
	/// then spawns the loot box for smooshy ID 1, which the coroutine watches.
	/// </summary>
	void TutorialStep5()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("5");

		uimanager.DisableAllUI();
		AppManager.instance.GetUISoundsPlayer().PlayLivingRoomMusic();
		uimanager.currentActiveScreen = uimanager.meterPanel;
		uimanager.smooshyDirectionalLights[0].SetActive(false);
		// The same index selects smooshyPositions, smooshyDirectionalLights and the background in
		// each room change: 0 sleep, 1 hunger, 2 bestie, 3 happy.
		uimanager.currentSmooshyPosition = 3;
		uimanager.backgroundManager.ChangeBackground("HappyScreen");
		uimanager.smooshy.SetActive(false);
		uimanager.smooshyDirectionalLights[3].SetActive(true);
		uimanager.happyMeterGlow.SetActive(true);
		lootBox = Instantiate(uimanager.lootBox);
		lootBox.GetComponent<LootBox>().SetSmooshyID(1);
	}

	/// <summary>
	/// Greets the player with a bubble before step 6, with no analytics report.
	/// </summary>
	void PreTutorialStep6()
	{
		uimanager.ActivateSpeechBubble("Large", "Hello. I'm Bitsy Bunny", false);
	}

	void TutorialStep6()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("6");

		uimanager.hungerMeter.SetActive(true);
		ChangeTutorialPointer(2);
		uimanager.ActivateSpeechBubble("Large", "I'm hungry, lets go to the kitchen", false);
	}

	/// <summary>
	/// Moves to the hunger room and blocks the hunger meter's button so the meter cannot be tapped
	/// again while the guide points at the shop.
	/// </summary>
	void TutorialStep7()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("7");

		// Disabling the Button component keeps the meter visible but makes it ignore taps.
		uimanager.hungerMeter.GetComponentInChildren<Button>().enabled = false;
		uimanager.currentSmooshyPosition = 1;
		uimanager.backgroundManager.ChangeBackground("HungerScreen");
		uimanager.smooshy.transform.position = uimanager.smooshyPositions[1].transform.position;
		uimanager.smooshy.transform.rotation = uimanager.smooshyPositions[1].transform.rotation;
		uimanager.smooshyDirectionalLights[3].SetActive(false);
		uimanager.smooshyDirectionalLights[1].SetActive(true);
		uimanager.hungerMeterGlow.SetActive(true);
		ChangeTutorialPointer(4);
		uimanager.ActivateSpeechBubble("Large", "There is no more food left, let’s buy some", false);
		uimanager.feedButtons.SetActive(true);
		// Called after feedButtons is activated so the food buttons appear but stay locked while
		// the pointer leads the player.
		foodUIManager.DisableFoodUIButtons();
	}

	void TutorialStep8()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("8");

		uimanager.DeactivateSpeechBubble();
		print("TutorialStep8");
		ChangeTutorialPointer(5);
	}

	void TutorialStep9()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("9");

		print("TutorialStep9");
		ChangeTutorialPointer(6);
	}

	void TutorialStep10()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("10");

		print("TutorialStep10");
		uimanager.ActivateSpeechBubble("Large", "Drag the food onto my mouth", false);
		uimanager.meterPanel.SetActive(true);
		uimanager.hungerMeter.SetActive(true);
	}



	/// <summary>
	/// The coroutine waits an extra second after the counter reaches 11 before this runs.
	/// </summary>
	void TutorialStep11()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("11");

		print("TutorialStep11");
		uimanager.meterPanel.SetActive(true);
		uimanager.happyMeter.SetActive(true);
		uimanager.ActivateSpeechBubble("Large", "I want to play. Let’s go to the living room", false);
		ChangeTutorialPointer(0);
	}

	/// <summary>
	/// Returns to the living room: it turns off light 1 and turns on light 3 so that only the
	/// current room's light is on.
	/// </summary>
	void TutorialStep12()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("12");

		print("TutorialStep12");
		uimanager.happyMeter.GetComponentInChildren<Button>().enabled = false;
		ChangeTutorialPointer(14);
		uimanager.DeactivateSpeechBubble();
		uimanager.hungerMeter.SetActive(true);
		uimanager.currentSmooshyPosition = 3;
		uimanager.backgroundManager.ChangeBackground("HappyScreen");
		uimanager.smooshy.transform.position = uimanager.smooshyPositions[3].transform.position;
		uimanager.smooshy.transform.rotation = uimanager.smooshyPositions[3].transform.rotation;
		uimanager.smooshyDirectionalLights[1].SetActive(false);
		uimanager.smooshyDirectionalLights[3].SetActive(true);
		uimanager.happyMeterGlow.SetActive(true);
		uimanager.ActivateSpeechBubble("Large", "Squish me!", false);
	}
	/// <summary>
	/// Hides pointer 14 without changing currentPointerID, so the next ChangeTutorialPointer call
	/// turns pointer 14 off again and then shows its new pointer.
	/// </summary>
	void TutorialStep13()
	{
		DisablePointer(14);
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("13");
		uimanager.ActivateSpeechBubble("Large", "Keep squishing!", false);
		print("TutorialStep13");
	}

	void TutorialStep14()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("14");
		uimanager.ActivateSpeechBubble("Large", "I love being squished", true);
		print("TutorialStep14");
	}

	/// <summary>
	/// Moves the glow from the happy meter to the sleep meter and points at it, while the room
	/// stays the same until step 16.
	/// </summary>
	void TutorialStep15()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("15");
		print("TutorialStep15");
		uimanager.ActivateSpeechBubble("Large", "I'm sleepy! Come see my bedroom!", false);
		uimanager.sleepMeter.SetActive(true);
		ChangeTutorialPointer(3);
		uimanager.happyMeterGlow.SetActive(false);
		uimanager.sleepMeterGlow.SetActive(true);
	}

	/// <summary>
	/// Moves to the bedroom, turning off light 3 and turning on light 0, and shows the lamp button
	/// for the next prompt.
	/// </summary>
	void TutorialStep16()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("16");

		uimanager.sleepMeter.GetComponentInChildren<Button>().enabled = false;
		uimanager.currentSmooshyPosition = 0;
		uimanager.backgroundManager.ChangeBackground("SleepScreen");
		uimanager.smooshy.transform.position = uimanager.smooshyPositions[0].transform.position;
		uimanager.smooshy.transform.rotation = uimanager.smooshyPositions[0].transform.rotation;
		uimanager.smooshyDirectionalLights[3].SetActive(false);
		uimanager.smooshyDirectionalLights[0].SetActive(true);
		uimanager.ActivateSpeechBubble("Large", "Can you turn off the light please?", false);
		uimanager.lampButton.SetActive(true);
		print("TutorialStep16");
		ChangeTutorialPointer(7);
	}

	/// <summary>
	/// Switches to sleeping music and locks the lamp so it cannot be switched back on before step
	/// 21.
	/// </summary>
	void TutorialStep17()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("17");

		AppManager.instance.GetUISoundsPlayer().PlaySleepingMusic();
		uimanager.lampButton.GetComponentInChildren<Button>().enabled = false;
		uimanager.DeactivateSpeechBubble();
		uimanager.sleepCandyButton.SetActive(true);
		ChangeTutorialPointer(8);
		print("TutorialStep17");
	}

	/// <summary>
	/// Locks both the sleep-candy button and the skip-confirmation exit button so the player can
	/// only follow pointer 9.
	/// </summary>
	void TutorialStep18()
	{
		print("TutorialStep18");
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("18");

		uimanager.confirmSleepSkipExitButton.GetComponentInChildren<Button>().enabled = false;
		uimanager.sleepCandyButton.GetComponentInChildren<Button>().enabled = false;
		ChangeTutorialPointer(9);
	}

	/// <summary>
	/// Shows the top panel with its level and container buttons locked, then grants 75 XP.
	/// </summary>
	void TutorialStep19()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("19");

		print("TutorialStep19");
		uimanager.sleepCandyButton.GetComponentInChildren<Button>().enabled = false;
		uimanager.DeactivateSpeechBubble();
		uimanager.topPanel.SetActive(true);
		uimanager.levelScreenButton.GetComponentInChildren<Button>().enabled = false;
		uimanager.candyContainerButton.GetComponentInChildren<Button>().enabled = false;
		uimanager.iceCreamContainerButton.GetComponentInChildren<Button>().enabled = false;
		// Called before the popup's containers are disabled.
		AppManager.instance.GetLevelManager().UpdateXP(75);
		uimanager.newLevelPopUP.GetComponent<NewLevelPopUpScreen>().DisableContainers();
	}

	void TutorialStep20()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("20");

		ChangeTutorialPointer(10);
		print("TutorialStep20");
	}

	/// <summary>
	/// Brings all four meters back and unlocks the lamp so the player can wake the pet.
	/// </summary>
	void TutorialStep21()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("21");

		uimanager.meterPanel.SetActive(true);
		uimanager.hungerMeter.SetActive(true);
		uimanager.sleepMeter.SetActive(true);
		uimanager.happyMeter.SetActive(true);
		ChangeTutorialPointer(7);
		uimanager.lampButton.GetComponentInChildren<Button>().enabled = true;
		print("TutorialStep21");
	}

	/// <summary>
	/// Locks the lamp again, unlocks the bestie meter and spawns the equipped bestie prefab at a
	/// fixed world position stored on uimanager.bestie.
	/// </summary>
	void TutorialStep22()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("22");

		print("TutorialStep22");
		AppManager.instance.GetUISoundsPlayer().PlayLivingRoomMusic();
		uimanager.ActivateSpeechBubble("Large", "I need to introduce you to my bestie!", false);
		uimanager.lampButton.GetComponentInChildren<Button>().enabled = false;
		// Passing true includes inactive children, so the button is found while bestieMeter is
		// still inactive, before the next line activates it.
		uimanager.bestieMeter.GetComponentInChildren<Button>(true).enabled = true;
		uimanager.bestieMeter.SetActive(true);
		ChangeTutorialPointer(1);
		uimanager.bestie = Instantiate(AppManager.instance.GetBestieManager().GetBestiePrefab(AppManager.instance.GetBestieManager().GetEquippedBestie()));
		uimanager.bestie.transform.position = new Vector3(29.247f, -1.145f, 0.439f);
	}

	/// <summary>
	/// Moves to the bestie room, turning off light 0 and turning on light 2, hides the bedroom
	/// buttons and shows the disco button.
	/// </summary>
	void TutorialStep23()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("23");

		uimanager.sleepMeterGlow.SetActive(false);
		uimanager.bestieMeterGlow.SetActive(true);
		uimanager.currentSmooshyPosition = 2;
		uimanager.backgroundManager.ChangeBackground("BestieScreen");
		uimanager.smooshy.transform.position = uimanager.smooshyPositions[2].transform.position;
		uimanager.smooshy.transform.rotation = uimanager.smooshyPositions[2].transform.rotation;
		uimanager.smooshyDirectionalLights[0].SetActive(false);
		uimanager.smooshyDirectionalLights[2].SetActive(true);
		uimanager.lampButton.SetActive(false);
		uimanager.sleepCandyButton.SetActive(false);
		// Needs true because the lamp button was deactivated two lines above, and a plain search
		// would skip it.
		uimanager.lampButton.GetComponentInChildren<Button>(true).enabled = false;
		uimanager.bestieMeter.GetComponentInChildren<Button>().enabled = false;
		uimanager.DeactivateSpeechBubble();
		uimanager.ActivateSpeechBubble("Medium", "This is Barley Bacon and we love to dance!", false);
		uimanager.discoButton.SetActive(true);
		ChangeTutorialPointer(11);
		print("TutorialStep23");
	}

	/// <summary>
	/// Turns off pointer 11 directly. currentPointerID still holds 11 until the next switch.
	/// </summary>
	void TutorialStep24()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("24");

		DisablePointer(11);
		uimanager.DeactivateSpeechBubble();
		uimanager.discoButton.GetComponentInChildren<Button>().enabled = false;
		print("TutorialStep24");
	}

	/// <summary>
	/// Unlocks the happy meter that step 12 locked, so tapping it can lead on to step 26.
	/// </summary>
	void TutorialStep25()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("25");

		uimanager.ActivateSpeechBubble("Medium", "Let's play a game!", false);
		uimanager.happyMeter.GetComponentInChildren<Button>().enabled = true;
		ChangeTutorialPointer(0);
		print("TutorialStep25");
		AppManager.instance.GetUISoundsPlayer().PlayLivingRoomMusic();
	}

	/// <summary>
	/// Returns to the living room from the bestie room, turning light 2 off and light 3 on, and
	/// locks the happy meter again.
	/// </summary>
	void TutorialStep26()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("26");

		uimanager.discoButton.SetActive(false);
		uimanager.currentSmooshyPosition = 3;
		uimanager.backgroundManager.ChangeBackground("HappyScreen");
		uimanager.smooshy.transform.position = uimanager.smooshyPositions[3].transform.position;
		uimanager.smooshy.transform.rotation = uimanager.smooshyPositions[3].transform.rotation;
		uimanager.smooshyDirectionalLights[2].SetActive(false);
		uimanager.smooshyDirectionalLights[3].SetActive(true);
		uimanager.happyMeterGlow.SetActive(true);

		uimanager.ActivateSpeechBubble("Medium", "You can play minigames here!", false);
		uimanager.happyMeter.GetComponentInChildren<Button>().enabled = false;
		uimanager.playMinigameButton.SetActive(true);
		ChangeTutorialPointer(12);
		print("TutorialStep26");
		// Hides every child of the daily-challenge container so only the minigame button is
		// offered.
		for (int i = 0; i < uimanager.dailyChallengeInMinigameScreen.transform.childCount; i++)
		{
			GameObject child = uimanager.dailyChallengeInMinigameScreen.transform.GetChild(i).gameObject;
			if (child != null)
			{
				child.SetActive(false);
			}
		}

	}

	/// <summary>
	/// Locks the minigame screen's exit button and points at pointer 13. This is the last step the
	/// coroutine runs.
	/// </summary>
	void TutorialStep27()
	{
		AppManager.instance.GetAnalyticsManager().ReportTutorialStepCompleted("27");

		ChangeTutorialPointer(13);
		uimanager.playminiGameScreenExitButton.GetComponent<Button>().enabled = false;
		print("TutorialStep27");

		// Stores the completion flag as a string in PlayerPrefs, and sets two static flags on
		// AppManager.
		PlayerPrefs.SetString("TutorialCompleted", "true");
		AppManager.showRedeemAnnounceScreen = true;
		AppManager.pointAtARButton = true;

	}



	/// <summary>
	/// Advances by exactly one, which matches the coroutine's one-value waits.
	/// </summary>
	public void NextTutorialStep()
	{
		tutorialStep += 1;
		print("NextTutorialStep: " + tutorialStep);
	}

	/// <summary>
	/// Replaces the counter with any value. The coroutine only reacts if it equals the number it is
	/// waiting for.
	/// </summary>
	public void SetTutorialStep(int step)
	{
		tutorialStep = step;
	}

	/// <summary>
	/// Hides the previously shown pointer, then shows the new one and records its ID. Both indices
	/// must be inside tutorialPointers.
	/// </summary>
	public void ChangeTutorialPointer(int pointerID)
	{
		print("currentPointerID: " + currentPointerID);
		print("pointerID: " + pointerID);
		// Hides the old pointer before currentPointerID is overwritten. Calling with the current
		// ID hides it and then shows it again.
		tutorialPointers[currentPointerID].SetActive(false);
		currentPointerID = pointerID;
		tutorialPointers[pointerID].SetActive(true);
	}

	/// <summary>
	/// Leaves currentPointerID unchanged.
	/// </summary>
	public void DisablePointer(int pointerID)
	{
		tutorialPointers[pointerID].SetActive(false);
	}

	/// <summary>
	/// Returns the counter, which the coroutine's waits compare with.
	/// </summary>
	public int GetCurrentTutorialStep()
	{
		return tutorialStep;
	}
}
