/*
 * Runs one round of a nested-circle timing game: the newest circle spins, a tap stops it, and
 * ScorePoints, called from outside this class, schedules NextLevel, which spawns a new circle and
 * nests the older ones under it. FixedUpdate drives all motion. While preparingNext is set, it
 * shrinks the previous level and the new circle to their resting sizes, then resumes play at a
 * higher speed tier. Circle colors step between neighbouring entries of two gradient tables over
 * colorSteps levels. A loss runs GameOver, an optional paid or video respawn, then Death, after
 * which FixedUpdate grows and removes the nested circles one by one and reloads scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;


public class Controller : MonoBehaviour {

	/// <summary>
	/// Set by GameOver while the respawn prompt may still be open; lostGame is set only once Death
	/// has run and the circles start unwinding.
	/// </summary>
	bool lost;
	bool lostGame;
	/// <summary>
	/// Count of consecutive non-single-point scores; the fourth in a row awards a coin and resets
	/// it to 0.
	/// </summary>
	int combo;
	/// <summary>
	/// Stays false until the first OnDisable, so the OnEnable that runs before Start (when fm is
	/// still unset) does nothing.
	/// </summary>
	bool enabledOnce;
	/// <summary>
	/// Degrees added to the current circle's rotation per fixed step, kept at a quarter of speed.
	/// </summary>
	float actualMoveSpeed;
	/// <summary>
	/// Flipped between 1 and -1 by NextLevel, so each level spins the opposite way from the last.
	/// </summary>
	int moveModifier = 1;
	/// <summary>
	/// Multiplies every rotation in FixedUpdate; a tap sets it to 0, which freezes the circles
	/// until the next level or a respawn.
	/// </summary>
	int canMove = 1;
	FileManager fm;
	public float startingPoints2Pitch;
	public float incrementalPoint2Pitch;
	public float originalPitch;
	public float originalIncrPitch;
	public float newPitch;
	public float newIncrPitch;
	public bool respawned;

	public Material targetMat;
	public Material movingCircleMat;
	public float alphaChangeSpeed;
	public float alphaValue;

	public GameObject currentCircle;
	public GameObject movingCircle;
	public GameObject targetCircle;
	public GameObject lastLevel;
	public GameObject circlePrefab;
	public GameObject bottomCircle;

	public GameObject threeDots;
	public GameObject twoDots;
	public GameObject dotL;
	public GameObject dotR;

	public GameObject threeTargets;
	public GameObject twoTargets;
	public GameObject oneTarget;

	public GameObject saveMe;

	/// <summary>
	/// True while FixedUpdate shrinks circles into place; Update ignores all input until it is
	/// cleared.
	/// </summary>
	bool preparingNext = true;
	public float speed;
	public float enemySpeed;
	public float scaleSpeed;
	public float nextScale;
	public float newLevelScale;

	public float startSpeed;
	public float enemyStartSpeed;
	public float firstLevelSpeedModifier;
	public float secondLevelSpeedModifier;
	public float thirdLevelSpeedModifier;
	public float hardSpeedModifier;
	public float firstLevelMaxSpeed;
	public float secondLevelMaxSpeed;
	public float thirdLevelMaxSpeed;
	public float maxSpeed;
	public float enemySecondMaxSpeed;
	public float enemyMaxSpeed;
	public int score;
	public int circles;
	public Text scoreTxT;
	public Text scorePlusTxT;
	public Text coinPlusTxT;
	public Text totalCoinsTxT;
	public Image coinsCounter;
	public Image scalingCoin;
	public Image coinsCounterBG;
	public static Controller Singleton;





	/// <summary>
	/// RGB entries from 0 to 255 for the circles; colorDotGradient must hold at least as many
	/// entries, because NextColor indexes both with the same nextColorIndex.
	/// </summary>
	public int[][] colorGradient = new int[][] { new int[] {255, 19, 105}, 
		new int[] {255, 65, 210}, new int[] {68, 35, 255}, 
		new int[] {42, 255, 180}, new int[] {49, 255, 76}, 
		new int[] {249, 245, 242}, new int[] {255, 210, 41}, 
		new int[] {255, 80, 42}
	};


	public int[][] colorDotGradient = new int[][] { new int[] {255, 13, 191}, 
		new int[] {54, 38, 255}, new int[] {33, 254, 194}, 
		new int[] {0, 255, 43},  new int[] {255, 255, 255}, 
		new int[] {240, 255, 0}, new int[] {255, 108, 0}, 
		new int[] {222, 0, 20}
	};
		
	public int lastColorIndex;
	public int nextColorIndex;
	public int nextColorDotIndex;
	/// <summary>
	/// Number of levels a color transition takes; the r/g/b step fields below are one level's share
	/// of the difference, in 0..1 color units.
	/// </summary>
	public int colorSteps;

	public float rStep;
	public float gStep;
	public float bStep;
	public float r2Step;
	public float g2Step;
	public float b2Step;

	public Button rewardVidRespawnButton;
	public float musicSpeed;


	public void Awake() {
		Singleton = this;
	}

	public void OnDisable() {

		enabledOnce = true;

	}

	/// <summary>
	/// Turning the object off here fires OnDisable, which sets enabledOnce, so the real setup
	/// happens on the next activation.
	/// </summary>
	void Start() {
		fm = FileManager.Instance;
		gameObject.SetActive(false);
	}
		
	public void OnEnable(){
		if (!enabledOnce) return;

		if (fm.usedMusic == 1) {
			startingPoints2Pitch = originalPitch;
			incrementalPoint2Pitch = originalIncrPitch;
		} else {
			startingPoints2Pitch = newPitch;
			incrementalPoint2Pitch = newIncrPitch;
		}
		targetCircle.transform.rotation = Quaternion.Euler(0, 0, Random.Range (0, 360));
		enemySpeed = enemyStartSpeed;
		speed = startSpeed;
		actualMoveSpeed = speed / 4;
		// NextColor increments this index before using it, so the first circle gets the entry
		// after the random pick.
		lastColorIndex = Random.Range(0, colorGradient.Length);
		NextColor();
		if (fm.bannerView != null && !fm.hasPurchasedNoAds && !fm.hasTempNoAds) fm.bannerView.Show();
		
		// At speed == startSpeed the terms cancel and the pitch is 0.85; with musicSpeed 10 and
		// speed twice startSpeed it is 0.85 + 0.2 - 0.1 = 0.95.
		fm.music.pitch = 0.85f + speed / musicSpeed / startSpeed - (1f / musicSpeed);


		// Restores full opacity, which the fading phase in FixedUpdate may have lowered.
		targetMat.color = new Color(targetMat.color.r, targetMat.color.g, targetMat.color.b, 1);
	}



	/// <summary>
	/// Advances to the next gradient pair, wrapping at the array end, and recomputes per-level
	/// steps. With colorSteps 5, a green move from 19 to 65 gives 46 / 1275 ≈ 0.036 per level.
	/// </summary>
	void NextColor() {
		lastColorIndex ++;
		if (lastColorIndex == colorGradient.Length) lastColorIndex = 0;
		currentCircle.GetComponent<Renderer>().material.color = RGBColor(colorGradient[lastColorIndex]);

		if (lastColorIndex == (colorGradient.Length - 1)) {
			nextColorIndex = 0;
		} else {
			nextColorIndex = lastColorIndex + 1;
		}

		// The dot color fades from the dot entry at nextColorIndex toward the entry after it,
		// wrapping to the start of colorDotGradient.
		nextColorDotIndex = nextColorIndex + 1;
		if (nextColorDotIndex >= colorDotGradient.Length) {
		nextColorDotIndex = nextColorIndex + 1 - colorDotGradient.Length;
		}

		targetMat.color = RGBColor(colorDotGradient[nextColorIndex]);
		movingCircleMat.color = RGBColor(colorDotGradient[nextColorIndex]);


		rStep = (colorGradient[nextColorIndex][0] - colorGradient[lastColorIndex][0]) / (colorSteps * 255f);
		gStep = (colorGradient[nextColorIndex][1] - colorGradient[lastColorIndex][1]) / (colorSteps * 255f);
		bStep = (colorGradient[nextColorIndex][2] - colorGradient[lastColorIndex][2]) / (colorSteps * 255f);

		r2Step = (colorDotGradient[nextColorDotIndex][0] - colorDotGradient[nextColorIndex][0]) / (colorSteps * 255f);
		g2Step = (colorDotGradient[nextColorDotIndex][1] - colorDotGradient[nextColorIndex][1]) / (colorSteps * 255f);
		b2Step = (colorDotGradient[nextColorDotIndex][2] - colorDotGradient[nextColorIndex][2]) / (colorSteps * 255f);


	}

	void Update() {
		if (preparingNext) return;
		// Escape leaves to scene 0 during play, closes the respawn prompt while it is open, and
		// resets the pitch before leaving once the game is over.
		if (Input.GetKeyDown("escape")) {
			if (!lost) {
				fm.playSound(fm.tap);
				Application.LoadLevel(0);
			} else if (!lostGame) {
				fm.playSound(fm.tap);
				CancelRespawn();
			} else {
				fm.playSound(fm.tap);
				fm.music.pitch = 0.85f;
				Application.LoadLevel (0);
			}
		}
		if (Input.GetMouseButtonDown(0)||Input.GetKeyDown("a")) {
			if (!lost) {
				canMove = 0;
				movingCircle.GetComponent<RotatingCircle>().movingCircleCenterCollider.SetActive(true);
			}

			// After Death, each tap multiplies scaleSpeed by ten, so repeated taps compound and
			// the unwinding animation runs faster.
			if (lostGame) {
				scaleSpeed = scaleSpeed*10;

			}
		}
	}

	void FixedUpdate() {
		if (!lostGame) {
			if (!preparingNext) {
				// The target circle turns the opposite way from the current one, and only once
				// speed reaches the first tier.
				currentCircle.transform.Rotate(0, 0, actualMoveSpeed * moveModifier * canMove);
				if (speed >= firstLevelMaxSpeed) {

			targetCircle.transform.Rotate (0,0, -moveModifier * canMove* (enemySpeed/4));

				}
				// At the top tier the target fades in and out: alphaValue travels between -0.1 and
				// 1.25 and reverses at either bound. Alpha is clamped to 0..1 when applied, so the
				// target briefly stays invisible near the bottom of each cycle and stays fully
				// opaque between 1 and 1.25 on the way up.
				if (speed >= thirdLevelMaxSpeed) {
					//AlphaValue BEGIN
					alphaValue += alphaChangeSpeed;

					if (alphaValue >= 1.25f || alphaValue <= -0.1f) {

						alphaChangeSpeed *= -1;

						if (alphaValue > 1f) {
							alphaValue = 1f;
						} else {
							alphaValue = -0.1f;
						}

					}

					if (alphaValue > 0 && alphaValue <= 1f) {

						targetMat.color = new Color(targetMat.color.r, 
							targetMat.color.g, 
							targetMat.color.b, alphaValue);


					} else {

		if (alphaValue < 0) {
			targetMat.color = new Color(targetMat.color.r, 
				targetMat.color.g, 
				targetMat.color.b, 0);
		}

		if (alphaValue > 1) {
			targetMat.color = new Color(targetMat.color.r, 
				targetMat.color.g, 
				targetMat.color.b, 1);
		}


		}
		//AlhpaValue END
}

			} else {

// Between levels the previous circle shrinks toward nextScale at a rate tied to the current speed
// and snaps to nextScale if it passes below it.
if (lastLevel != null) {
	if (lastLevel.transform.localScale.z > nextScale) {
	lastLevel.transform.localScale -= new Vector3(scaleSpeed * (actualMoveSpeed/2), scaleSpeed * (actualMoveSpeed/2), scaleSpeed * (actualMoveSpeed/2));
	} else if (lastLevel.transform.localScale.z < nextScale) {
	lastLevel.transform.localScale = new Vector3(nextScale, nextScale, nextScale);
	}
}




					// The new circle shrinks toward a scale of 5 at twenty times the previous
					// circle's rate.
					if (currentCircle.transform.localScale.z > 5) {

						currentCircle.transform.localScale -= new Vector3(scaleSpeed*20*(actualMoveSpeed/2), scaleSpeed*20*(actualMoveSpeed/2), scaleSpeed*20*(actualMoveSpeed/2));

					} else if (currentCircle.transform.localScale.z <= 5) {
						currentCircle.transform.localScale = new Vector3(5, 5, 5);
					}	


				if (lastLevel != null) {
					if (lastLevel.transform.localScale.z <= nextScale) {
						if (currentCircle.transform.localScale.z <= 5) {
							lastLevel.transform.localScale = new Vector3(nextScale, nextScale, nextScale);
							currentCircle.transform.localScale = new Vector3(5, 5, 5);
							targetCircle.transform.parent = null;
							// Speed rises by the modifier of the tier it is currently in, so a
							// step can cross a tier edge. For example, with firstLevelMaxSpeed 10,
							// speed 9.5 and a first modifier of 1, speed becomes 10.5 and the next
							// step uses the second modifier.
							if (speed < maxSpeed) {

								if (speed < firstLevelMaxSpeed) {
									speed += firstLevelSpeedModifier;
								} else if (speed < secondLevelMaxSpeed) {
									speed += secondLevelSpeedModifier;
								} else if (speed < thirdLevelMaxSpeed) {
									speed += thirdLevelSpeedModifier;
									enemySpeed = enemySecondMaxSpeed;
									// At the third tier the two side dots and the three targets
									// give way to the two-dot and two-target objects, once only,
									// since dotL is then inactive.
									if (dotL.active) {
										dotL.SetActive(false);
										dotR.SetActive(false);
										twoDots.SetActive(true);
										threeTargets.SetActive(false);
										twoTargets.SetActive(true);
									}
								} else {
									speed += hardSpeedModifier;
								}
								fm.music.pitch = 0.85f + speed / musicSpeed / startSpeed - (1f / musicSpeed);
								actualMoveSpeed = speed / 4;
							}
								// Reaching maxSpeed leaves a single target and the enemy's top
								// speed.
								if (speed >= maxSpeed) {
								enemySpeed = enemyMaxSpeed;
								if (dotL.active || twoDots.active) {
									dotL.SetActive(false);
									dotR.SetActive(false);
									twoDots.SetActive(false);
									threeTargets.SetActive(false);
									twoTargets.SetActive(false);
									oneTarget.SetActive(true);
								}
							}
							canMove = 1;
							preparingNext = false;





						}
					}
				} else  if (currentCircle.transform.localScale.z <= 5) {
					currentCircle.transform.localScale = new Vector3(5, 5, 5);
					targetCircle.transform.parent = null;
					preparingNext = false;
				}
			
			}

		} else {
			if (fm.music.pitch > 0.85f) fm.music.pitch -= 0.002f;
			else fm.music.pitch = 0.85f;
    

			// Unwinding after Death: levels are nested newest-outside, so the outer circle grows
			// to 20, its child becomes currentCircle, the old outer one is destroyed, and
			// lastLevel moves inward. Once bottomCircle is reached, destroying lastLevel destroys
			// currentCircle itself, it then compares equal to null, and scene 0 loads.
			if (currentCircle != null) {
				if (currentCircle.transform.localScale.z < 20) {
					currentCircle.transform.localScale += new Vector3(scaleSpeed*5/4, scaleSpeed*5/4, scaleSpeed*5/4);

				} else {
				
					if (currentCircle != bottomCircle) {
						foreach (Transform child in currentCircle.transform) {
							child.parent = null;
							currentCircle = child.gameObject;
						}
						// Undoes the shift NextLevel makes past 70 levels, reactivating the next
						// deeper hidden circle.
						foreach (Transform child in bottomCircle.transform) {
							bottomCircle = child.gameObject;
							bottomCircle.SetActive(true);
						}
						circles --;
					}
					Destroy(lastLevel.gameObject);
					lastLevel = currentCircle;
				}
			} else {
				Application.LoadLevel(0);
			}
		}
	}

	void ResetCoinFill() {
		coinsCounter.fillAmount = 0f;
	}

	/// <summary>
	/// A single point breaks the combo and resets the pitch and fill. Any other value extends it:
	/// each of the first three raises the pitch by incrementalPoint2Pitch and the fill by a
	/// quarter, and the fourth fills the bar, adds and saves one coin, and restarts the coin pop.
	/// NextLevel always follows 0.1 s later.
	/// </summary>
	public void ScorePoints(int points) {
		score += points;
		scoreTxT.text = score.ToString();
		if (points == 1) {
			fm.playSound(fm.point1);
			fm.points2.pitch = startingPoints2Pitch;
			coinsCounter.fillAmount = 0f;
			combo = 0;
		} else {
			combo += 1;
			if (combo < 4) {
				// A full bar can still be showing because ResetCoinFill runs 0.5 s after a coin,
				// so a new combo clears it first.
				if (coinsCounter.fillAmount == 1) coinsCounter.fillAmount = 0f;
				fm.playSound(fm.points2);
				fm.points2.pitch = startingPoints2Pitch + combo * incrementalPoint2Pitch;
				coinsCounter.fillAmount = combo * 0.25f;
			} else {

				// Resets any running pop so a new coin starts from scale 1 and full opacity.
				CancelInvoke("ScaleCoinController");
				scalingCoin.rectTransform.localScale = new Vector3(1, 1, 1);
				scalingCoin.color = new Color(scalingCoin.color.r, scalingCoin.color.g, scalingCoin.color.b, 1);
				scalingCoin.gameObject.SetActive(false);
				CancelInvoke("ScaleCoinController");
				InvokeRepeating("ScaleCoinController", 0, 0.01f);
				coinPlusTxT.gameObject.SetActive(true);
				coinsCounter.fillAmount = combo * 0.25f;

				fm.coins++;
				fm.Save();
				fm.playSound(fm.pointsPerfect);
				fm.points2.pitch = startingPoints2Pitch;
				combo = 0;
				scalingCoin.gameObject.SetActive(true);
				Invoke("ResetCoinFill", 0.5f);
			}
		}
		scorePlusTxT.color = new Color(scorePlusTxT.color.r, scorePlusTxT.color.g, scorePlusTxT.color.b, 1);
		scorePlusTxT.text = "+" + (points);
		scorePlusTxT.gameObject.SetActive(true);
		print("+" + (points));
		Invoke("NextLevel", 0.1f);



	}

	/// <summary>
	/// Runs every 0.01 s: it grows the coin by 0.1 and fades it by 0.025, so from alpha 1 it ends
	/// after about 40 calls (roughly 0.4 s), then resets itself and stops repeating.
	/// </summary>
	public void ScaleCoinController() {
		
		RectTransform rt = scalingCoin.rectTransform;
		
		rt.localScale = rt.localScale + new Vector3 (0.1f, 0.1f, 0.1f);
		float alphaValueUI = scalingCoin.color.a - 0.025f;

		if (alphaValueUI <= 0) {
		
		scalingCoin.rectTransform.localScale = new Vector3(1, 1, 1);
		scalingCoin.color = new Color(scalingCoin.color.r, scalingCoin.color.g, scalingCoin.color.b, 1);
		scalingCoin.gameObject.SetActive(false);
		CancelInvoke("ScaleCoinController");
	} else {
		scalingCoin.color = new Color(scalingCoin.color.r, scalingCoin.color.g, scalingCoin.color.b, alphaValueUI);
		}

	}

	/// <summary>
	/// Turns the current circle into lastLevel, nesting the previous lastLevel under it, then
	/// spawns a new circle and moves the mover and target onto it. Setting preparingNext last hands
	/// control to FixedUpdate's shrinking phase.
	/// </summary>
	public void NextLevel() {
		circles++;
		moveModifier *= -1;
		movingCircle.GetComponent<RotatingCircle>().movingCircleCenterCollider.SetActive(false);
		movingCircle.GetComponent<RotatingCircle>().movingCircleCollider.SetActive(false);
		// The mover's parent is detached before rescaling, so the old circle's scale is not
		// applied to it.
		movingCircle.transform.parent.parent = null;
		movingCircle.transform.parent.localScale = new Vector3(newLevelScale, newLevelScale, newLevelScale);
		targetCircle.transform.localScale = new Vector3(newLevelScale, newLevelScale, newLevelScale);
		targetCircle.transform.rotation = Quaternion.Euler(0, 0, Random.Range (0, 360));
		if (lastLevel != null) {
		lastLevel.transform.parent = currentCircle.transform;
		}
		lastLevel = currentCircle;


		// Position within the current color transition, mapped to 1..colorSteps. With colorSteps
		// 5, circle 7 gives 2 (two fifths of the way) and circle 10 gives 5 (the full next color),
		// after which NextColor starts the next pair.
		int stepModifier = circles % colorSteps;

		if (stepModifier == 0) {
			stepModifier = colorSteps;
		}

		currentCircle = Instantiate(circlePrefab);




		float red = colorGradient[lastColorIndex][0] / 255f + rStep * stepModifier;
		float green = colorGradient[lastColorIndex][1] / 255f + gStep * stepModifier;
		float blue = colorGradient[lastColorIndex][2] /255f + bStep * stepModifier;


		
		// Clamping keeps rounding in the accumulated steps from leaving the 0..1 color range.
		if (red > 1f) {
			red = 1f;
		} else if (red < 0) {
			red = 0;
		}

		if (green > 1f) {
			green = 1f;
		} else if (green < 0) {
			green = 0;
		}

		if (blue > 1f) {
			blue = 1f;
		} else if (blue < 0) {
			blue = 0;
		}

		currentCircle.GetComponent<Renderer>().material.color = new Color(red, green, blue);

		float redDot = colorDotGradient[nextColorIndex][0] / 255f + r2Step * stepModifier;
		float greenDot = colorDotGradient[nextColorIndex][1] / 255f + g2Step * stepModifier;
		float blueDot = colorDotGradient[nextColorIndex][2] / 255f + b2Step * stepModifier;


		if (redDot > 1f) {
			redDot = 1f;
		} else if (redDot < 0) {
			redDot = 0;
		}

		if (greenDot > 1f) {
			greenDot = 1f;
		} else if (greenDot < 0) {
			greenDot = 0;
		}

		if (blueDot > 1f) {
			blueDot = 1f;
		} else if (blueDot < 0) {
			blueDot = 0;
		}

		targetMat.color = new Color(redDot, greenDot, blueDot);

		movingCircleMat.color =  new Color(redDot, greenDot, blueDot);

		if (circles % colorSteps == 0) {
			NextColor();
		}

		movingCircle.transform.parent.parent = currentCircle.transform;
		targetCircle.transform.parent = currentCircle.transform;


		// Beyond 70 levels the deepest active circle is hidden and bottomCircle moves one level
		// outward, which caps how many nested circles stay active.
		if (circles > 70) {
			bottomCircle.SetActive(false);
			bottomCircle = bottomCircle.transform.parent.gameObject;
		}
		preparingNext = true;
	}

	public void WatchVid() {
		fm.playSound(fm.tap);
		fm.ShowRewardBasedVideo();
	}

	/// <summary>
	/// Costs 10 coins; with fewer, the tap sound plays and the prompt stays open.
	/// </summary>
	public void PayAndSave() {
		fm.playSound(fm.tap);
		if (fm.coins >= 10) {
			fm.coins -= 10;
			fm.Save();
			saveMe.SetActive(false);
			Respawn();
		}
	}

	/// <summary>
	/// Disables the mover's colliders and resumes rotation. Setting respawned makes the next
	/// GameOver skip the prompt, so a round allows one save.
	/// </summary>
	public void Respawn() {
		movingCircle.GetComponent<RotatingCircle>().movingCircleCenterCollider.SetActive(false);
		movingCircle.GetComponent<RotatingCircle>().movingCircleCollider.SetActive(false);

		canMove = 1;
		lost = false;
		respawned = true;
		MainMenu.Singleton.coinsBg.SetActive(true);
		if (fm.bannerView != null && !fm.hasPurchasedNoAds && !fm.hasTempNoAds) fm.bannerView.Show();

	}

	/// <summary>
	/// Resets combo feedback and hides the banner. The first loss of a round opens the save prompt,
	/// with the video button enabled only when a video is already loaded; a loss after a respawn
	/// goes straight to Death.
	/// </summary>
	public void GameOver() {
		MainMenu.Singleton.coinsBg.SetActive(false);
		fm.points2.pitch = startingPoints2Pitch;
		combo = 0;
		ResetCoinFill();
		if (fm.bannerView != null) fm.bannerView.Hide();
		lost = true;
		print ("lost");
		if (!respawned) {
			totalCoinsTxT.text = fm.coins.ToString();
			saveMe.SetActive(true);
		
			if (fm.rewardBasedVideo.IsLoaded()) {
				rewardVidRespawnButton.interactable = true;
			} else {
				rewardVidRespawnButton.interactable = false;
			}
			
		} else {
			Death();
		}

	}

	public void CancelRespawn() {

		saveMe.SetActive(false);
		Death();
	}
	public void Death() {


		// The first event reports the previous high score, sent before it is overwritten; the new
		// one is saved only when beaten.
		if (score > fm.highscore) {
			
			Analytics.CustomEvent("version1.1", new Dictionary<string, object>
			                      {
			                      	{ "highscore", fm.highscore}
			});

			fm.highscore = score;
			fm.newHighscore = true;
			fm.Save();
		} else {
			fm.newHighscore = false;
		}

		Analytics.CustomEvent("version1.1", new Dictionary<string, object>
		                      {
		                      	{ "score", score}
		});

		SocialAPI.Singleton.CheckAchievements(score);
		// Removing the mover and target, then nesting lastLevel into currentCircle, leaves the
		// single chain that FixedUpdate unwinds once lostGame is set.
		Destroy(movingCircle.transform.parent.gameObject);
		Destroy(targetCircle.gameObject);
		if (lastLevel != null) {
		lastLevel.transform.parent = currentCircle.transform;
		}
		lastLevel = currentCircle;
		lostGame = true;
		fm.lastScore = score;


	}

	/// <summary>
	/// Values above 255 are capped, then divided by 255: {255, 80, 42} becomes (1, 0.314, 0.165).
	/// </summary>
	public Color RGBColor(int[] colors) {
		float red = colors[0];
		float green = colors[1];
		float blue = colors[2];



		if (red > 255) { red = 255; }
		if (green > 255) { green = 255; }
		if (blue > 255) { blue = 255; }
		
		
		red = red / 255f;
		green = green / 255f;
		blue = blue / 255f;
		
		return new Color(red, green, blue);
		
	}
	

}
