/*
 * Runs the game's per-physics-step simulation for towers, homing missiles and enemies, working on
 * lists of untyped records held by GameLogic and read back through the Boo runtime by property
 * name. Each step first updates every tower (selection display, frozen or shielded look, death,
 * and firing by tower kind), then steers tower missiles and enemy missiles, then moves, fires or
 * removes enemies. Tower and missile work runs only while the game is started and not over, saving
 * or paused. The enemy pass runs whenever the game is started, so it can also explode enemies on
 * game over and sleep them on pause. Missiles spawned by a tower or an "Enemy Mech" are added to
 * tmissileList or emissileList so later steps of this same method steer them. When a tower dies,
 * doTowerThing rebuilds GameLogic.tws after a one-second delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// A MonoBehaviour whose FixedUpdate does all the work; GameLogic must be assigned before the game
/// starts, as every step reads its flags and lists.
/// </summary>
[System.Serializable]
public class GameElementManager : MonoBehaviour
{
	/// <summary>
	/// Source of the shared flags, selected item, POV camera, counters and the tower, missile and
	/// enemy lists.
	/// </summary>
	public GameLogic GameLogic;
	public LinkedSpriteManager SM;
	public Transform lookat_target;
	private int issueFlasher = 1;
	/// <summary>
	/// The fields from here down are scratch references that FixedUpdate reassigns for each entry
	/// it visits.
	/// </summary>
	private Transform projectile;
	private Vector3 relativePos;
	private Quaternion rot;
	private float angle;
	private Transform scorch;
	private TowerLogic tower;
	private Transform tT;
	private Transform mT;
	private EnemyLogic genemy;
	private Rigidbody sRB;
	private ProjectileLogic s;
	private FreezeLogic Fr;
	private FlameLogic F;
	private LaserLogic L;
	private MissileLogic ML;
	private LightningLogic Li;
	/// <summary>
	/// Tag of a tower missile's target, set only when that missile has a target; a missile with
	/// none is checked against whatever tag an earlier missile or step left here.
	/// </summary>
	private string eTag;
	private Quaternion rotationTM;
	private MissileLogic tmissile;
	private MissileLogicEnemy emissile;
	private Quaternion rotationEM;
	private EnemyLogic enemy;
	private Rigidbody eRB;
	private Transform eT;
	private float myTempSpeed;
	private MissileLogicEnemy MLe;
	private LightningLogicEnemy Lie;

	/// <summary>
	/// Processes towers, then tower missiles, then enemy missiles, then enemies; missiles
	/// registered by towers earlier in the step are steered in that same step.
	/// </summary>
	public void FixedUpdate ()
	{
		if (GameLogic.gameStarted) {
			// The enemy pass sits outside this check so enemies still react to game over and
			// pause.
			if (!GameLogic.gameOver && !GameManager.savingGame && !GameLogic.gamePause) {
				if (GameLogic.amZooming) {
					SM.UpdateBounds ();
				}
				if (GameLogic.towerList.Count > 0) {
					{
						// Iterates by index because entries are removed mid-loop; after RemoveAt
						// the next entry shifts into this index, so the counter steps back and that
						// entry is still handled in this physics step.
						for (var towerListCounter = 0; towerListCounter < GameLogic.towerList.Count; towerListCounter++) {
							// Entries are untyped records read through the Boo runtime; a
							// destroyed tower tests false as a Unity object and is dropped from
							// the list here.
							tower = (TowerLogic)RuntimeServices.GetProperty (GameLogic.towerList [towerListCounter], "tLogic");
							if (!tower) {
								GameLogic.towerList.RemoveAt (towerListCounter);
								towerListCounter--;
								continue;
							} else {
								tT = tower.transform;
								if (tower._myTurret) {
									mT = tower._myTurret;
								}
								// Below 5 health the indicator copies the shared
								// GameLogic.issueFlasher value, so every damaged tower shows the
								// same on/off state; at 5 or more it is hidden.
								if (tower.myHealthValue < 5) {
									tower.myIssueIndicator.active = GameLogic.issueFlasher;
								} else {
									tower.myIssueIndicator.active = false;
								}

								//Display tower selection
								if ((tT == GameLogic.mySelectedItem) && !tower.mySelection.active) {
									// Runs once, when the tower becomes the selected item; the
									// mySelection.active test keeps it from repeating every step.
									if ((tower.radius_object) && !tower.radius_object.gameObject.active) {
										tower.radius_object.gameObject.active = true;
									}
									tower.mySelection.active = true;
									//Camera POV Control
									if (GameLogic.povCamera.parent != tower._myShootFrom) {
										// Mounts the POV camera on the tower's muzzle, 0.2 above
										// it and facing the same way.
										GameLogic.povCamera.parent = tower._myShootFrom;
										GameLogic.povCamera.localPosition = new Vector3 (0, 0.2f, 0);
										GameLogic.povCamera.localRotation = Quaternion.identity;

										// Lightning towers push the camera 0.5 forward along the
										// muzzle's local z.
										if (tower._name == "Lightning") {
											Vector3 cameraPos = GameLogic.povCamera.localPosition;
											cameraPos.z = 0.5f;
											GameLogic.povCamera.localPosition = cameraPos;
										}
									}
								} else {
									// On deselection the radius display is hidden and, if the
									// camera was on this tower, it is detached and moved to the
									// world origin.
									if ((tT != GameLogic.mySelectedItem) && (tower.mySelection.active)) {
										if ((tower.radius_object) && (tower.radius_object.gameObject.active)) {
											tower.radius_object.gameObject.active = false;
										}
										tower.mySelection.active = false;

										if (GameLogic.povCamera.parent == tower._myShootFrom) {
											GameLogic.povCamera.parent = null;
											GameLogic.povCamera.position = Vector3.zero;
										}
									}
								}

								//Check if tower is frozen/shielded
								if (tower.freezeAmount > 0) {
									// visualState records which material is applied (0 normal, 1
									// frozen, 2 shielded), so materials are only swapped when the
									// state changes.
									if (tower.visualState != 1) {
										tower.visualState = 1;
										tT.renderer.material = tower.myFrozenMaterial;

										if (tower._myTurretRenderer) {
											tower._myTurretRenderer.material = tower.myFrozenMaterial;
										}
									}
									// While freezeAmount is above zero, the tower skips the
									// shield, death and firing code below; e.g. a freeze of 2
									// keeps it idle for about two seconds.
									tower.freezeAmount -= Time.deltaTime;
								} else {
									if (!tower.amShielded) {
										if (tower.visualState != 0) {
											tower.visualState = 0;
											tT.renderer.material = tower.myNormalMaterial;

											if (tower._myTurretRenderer) {
												tower._myTurretRenderer.material = tower.myNormalMaterial;
											}
										}
									} else {
										if (tower.visualState != 2) {
											tower.visualState = 2;
											tT.renderer.material = tower.myShieldedMaterial;

											if (tower._myTurretRenderer) {
												tower._myTurretRenderer.material = tower.myShieldedMaterial;
											}
										}
										// The shield wears off over time; once under 0.1 it is
										// zeroed and the tower returns to the normal look next
										// step.
										tower.shieldAmount -= Time.deltaTime;
										if (tower.shieldAmount < 0.1f) {
											tower.shieldAmount = 0;
											tower.amShielded = false;
										}
									}

									// Death is handled here only for unfrozen towers; the
									// destroyed object later tests false and is pruned from
									// towerList by the loop above.
									if (tower._health <= 0) {
										// Detaches the POV camera first so it is not destroyed
										// along with the tower.
										if (tT == GameLogic.mySelectedItem) {
											GameLogic.povCamera.parent = null;
										}

										GameLogic.numTowers--;
										if (tower.myHealthSprite != null)
											SM.RemoveSprite (tower.myHealthSprite);

										scorch = (Transform)UnityEngine.Object.Instantiate (tower.myScorch, tT.position, Quaternion.identity);
										//small offset for y position, to prevent from appearing underground
										Vector3 scorchPos = scorch.position;
										scorchPos.y = 0.02f;
										scorch.position = scorchPos;

										//rotate scorchmark to aleatory angle
										Vector3 scorchAngles = scorch.transform.localEulerAngles;
										// With int arguments Random.Range excludes the upper
										// bound, so the yaw is a whole number from 0 to 358.
										scorchAngles.y = UnityEngine.Random.Range (0, 359);
										scorch.transform.localEulerAngles = scorchAngles;

										scorch.parent = tower.myScorchParent;

										UnityEngine.Object.Instantiate (tower.myBigExplosion, tT.position, Quaternion.identity);
										UnityEngine.Object.Destroy (tT.gameObject);

										// start coroutine for collecting towers and obstacles
										StartCoroutine (doTowerThing ());
									} else {
										// Elapsed time accumulates only while the tower is alive
										// and not frozen.
										tower.shootCounter += Time.deltaTime;
										if (tower._name == "Lightning") {
											// The muzzle light is turned off at the start of each
											// step and on per bolt, so it only shows for the step
											// that fires.
											if (tower.mzLight)
												tower.mzLight.enabled = false;
											if (tower.canShoot () && tower.activeTargets ()) {
												{
													// One bolt per entry in lightningTargets, each
													// counted in _shots; mega towers double radius and
													// damage, e.g. damage 10 becomes 20.
													for (var lightningTargetsLoopCounter = 0; lightningTargetsLoopCounter < tower.lightningTargets.Count; lightningTargetsLoopCounter++) {
														if (tower.megaTower) {
															projectile = (Transform)UnityEngine.Object.Instantiate (tower._myProjectileMega, tower._myShootFrom.position, tower._myShootFrom.rotation);
														} else {
															projectile = (Transform)UnityEngine.Object.Instantiate (tower._myProjectile, tower._myShootFrom.position, tower._myShootFrom.rotation);
														}
														Li = (LightningLogic)projectile.gameObject.GetComponent ("LightningLogic");
														Li.myTarget = (Transform)tower.lightningTargets [lightningTargetsLoopCounter];
														//enhanced radius and damage for mega towers
														if (tower.megaTower) {
															Li.myRadius = tower._radius * 2;
															Li.myDamage = tower._damage * 2;
														} else {
															Li.myRadius = tower._radius;
															Li.myDamage = tower._damage;
														}
														Li.myOwner = tower;
														if ((tower.mzLight) && !tower.mzLight.enabled)
															tower.mzLight.enabled = true;
														tower._shots++;
													}
												}
											}
										} else if (tower._name == "Anti Freeze") {
											// The next towers are support kinds; each acts only
											// when its own can... check passes, and the Health and
											// Nuclear Energy towers pass fixed arguments of 4 and
											// 2.
											if (tower.canAFreeze ())
												tower.afreezeTowers ();
										} else if (tower._name == "Health") {
											if (tower.canHealth ())
												tower.healTowers (4);
										} else if (tower._name == "Nuclear Energy") {
											if (tower.canEnergise ())
												tower.energiseTowers (2);
										} else if (tower._name == "Booster") {
											// Booster and Radar turrets spin continuously, at 18
											// and 25 degrees per second.
											if (mT) {
												mT.Rotate (Vector3.up * Time.deltaTime * 18);
											}
											if ((tower.canShoot ()) && (tower.boostAmount > 0)) {
												tower.boostTowers ();
											}
										} else if (tower._name == "Radar") {
											if (mT) {
												mT.Rotate (Vector3.up * Time.deltaTime * 25);
											}
											if (tower.canShoot ()) {
												tower.StartCoroutine (tower.launchFighter ());
											}		
										} else if (tower.activeTarget ()) {
											relativePos = tower._myTarget.position - mT.position;
											// The height difference is replaced with a fixed 0.3,
											// so the turret aims level with a slight upward tilt
											// whatever the target's height.
											relativePos.y = 0.3f;

											rot = Quaternion.LookRotation (relativePos);
											// Lerp with t = deltaTime × _rotationSpeed eases the
											// turret toward the target, closing a fixed fraction
											// of the gap each step.
											mT.transform.rotation = Quaternion.Lerp (mT.rotation, rot, Time.deltaTime * tower._rotationSpeed);
											angle = Quaternion.Angle (mT.rotation, rot);
											// Fires only once the turret is within 3 degrees of
											// the aim and the tower can shoot; a turret still 10
											// degrees off keeps turning.
											if ((angle < 3) && tower.canShoot ()) {
												if (tower.myAnimation)
													tower.myAnimation.Play ();
												if (tower._name == "Gunner") {
													// Gunner towers spawn no projectile and damage the
													// target's EnemyLogic directly with an
													// integer-truncated damage.
													genemy = (EnemyLogic)tower._myTarget.gameObject.GetComponent ("EnemyLogic");
													if (genemy)
														genemy.StartCoroutine (genemy.ApplyDamage ((int)tower._damage, tower));
												} else {
													// Prefab priority: the crazy projectile when
													// gameDifficulty is 2 and one exists, then the mega
													// projectile for mega towers, else the normal one.
													if ((GameManager.gameDifficulty == 2) && tower._myProjectileCrazy) {
														projectile = (Transform)UnityEngine.Object.Instantiate (tower._myProjectileCrazy, tower._myShootFrom.position, tower._myShootFrom.rotation);
													} else if (tower.megaTower && tower._myProjectileMega) {
														projectile = (Transform)UnityEngine.Object.Instantiate (tower._myProjectileMega, tower._myShootFrom.position, tower._myShootFrom.rotation);
													} else {
														projectile = (Transform)UnityEngine.Object.Instantiate (tower._myProjectile, tower._myShootFrom.position, tower._myShootFrom.rotation);
													}

													// The projectile's logic component is chosen by
													// _myProjectileName, not by tower name.
													switch (tower._myProjectileName) {
													case "missile":
														{
															ML = (MissileLogic)projectile.GetComponent ("MissileLogic");
															//enhanced radius and damage for mega towers
															if (tower.megaTower) {
																ML.myDamage = tower._damage * 2;
																ML.myRadius = tower._radius * 2;
															} else {
																ML.myDamage = tower._damage;
																ML.myRadius = tower._radius;
															}
															// Missiles get the tower's targetMask and ignore the
															// tower's own collider so they do not hit it on
															// launch.
															ML.myLayerMask = tower.targetMask;
															ML.myTarget = tower._myTarget;
															ML.myOwner = tower;
															Physics.IgnoreCollision (projectile.collider, tT.collider);
															// Wrapping the missile logic in a record under
															// tmLogic is what lets the tower-missile loop below
															// read and steer it.
															var tm = new tmissile ();
															tm.tmLogic = ML;
															GameLogic.tmissileList.Add (tm);
															break;
														}
													case "laser":
														{
															L = (LaserLogic)projectile.GetComponent ("LaserLogic");
															//enhanced radius and damage for mega towers
															if (tower.megaTower) {
																L.myDamage = tower._damage * 2;
																L.myRadius = tower._radius * 2;
															} else {
																L.myDamage = tower._damage;
																L.myRadius = tower._radius;
															}

															L.myTarget = tower._myTarget; 
															L.myShootFrom = tower._myShootFrom;
															L.myOwner = tower;
															break;
														}
													case "flame":
														{
															F = (FlameLogic)projectile.GetComponent ("FlameLogic"); 
															F.myTarget = tower._myTarget;
															// Mega flame towers get four times the damage but
															// keep the normal radius.
															if (tower.megaTower)
																F.myDamage = tower._damage * 4;
															else
																F.myDamage = tower._damage;
															F.myRadius = tower._radius;
															F.myShootFrom = tower._myShootFrom;
															F.myOwner = tower;
															// Parenting to the muzzle makes the flame follow the
															// turret as it turns.
															projectile.parent = tower._myShootFrom;
															break;
														}
													case "freeze":
														{
															// Freeze projectiles are given only their owner.
															Fr = (FreezeLogic)projectile.GetComponent ("FreezeLogic");
															Fr.myOwner = tower;
															break;
														}
													case "shell":
														{
															// Shells are unguided: mega doubles damage, the
															// shell is lifted to height 0.6 and launched with
															// one impulse of mySpeed along the muzzle's forward.
															s = (ProjectileLogic)projectile.GetComponent ("ProjectileLogic");
															//enhanced damage for mega towers
															if (tower.megaTower)
																s.myDamage = tower._damage * 2;
															else
																s.myDamage = tower._damage;
															s.myOwner = tower;
															Physics.IgnoreCollision (projectile.collider, tT.collider);
															sRB = projectile.rigidbody;
															Vector3 shellPos = sRB.position;
															shellPos.y = 0.6f;
															sRB.position = shellPos;
															sRB.AddForce (projectile.forward * s.mySpeed, ForceMode.Impulse);
														}
														break;
													}
												}

												// The shot sound plays only if the tower has a clip
												// and GameManager.instance.can_sfx() allows it.
												if ((tower.myShootAudio) && GameManager.instance.can_sfx ()) {
													tower.audio.clip = tower.myShootAudio;
													tower.audio.Play ();
												}
												if (tower.mzBlast) {
													// The muzzle blast is spawned when opt_visualfx is
													// off, or when the fps text parsed as an integer
													// exceeds fps_threshold.
													if ((!GameManager.opt_visualfx) || (UnityBuiltins.parseInt (GameManager.instance.fps) > GameManager.fps_threshold)) {
														UnityEngine.Object.Instantiate (tower.mzBlast, tower._myShootFrom.position, mT.rotation);
													}
												}
												// Counted once per firing, Gunner shots included.
												tower._shots++;
											}
										}
									}
								}

							}
						}
					}
				}

				//Update all active tower missiles
				if (GameLogic.tmissileList.Count > 0) {
					{
						// Same in-place pruning as towerList: an entry is dropped once its
						// rigidbody or transform tests false.
						for (var tmissileListLoopCounter = 0; tmissileListLoopCounter < GameLogic.tmissileList.Count; tmissileListLoopCounter++) {
							tmissile = (MissileLogic)RuntimeServices.GetProperty (GameLogic.tmissileList [tmissileListLoopCounter], "tmLogic");
							if ((!tmissile.myRB) || (!tmissile.myT)) {
								GameLogic.tmissileList.RemoveAt (tmissileListLoopCounter);
								tmissileListLoopCounter--;
								continue;
							} else {
								if (tmissile.myT) {
									// A missile without a target asks obtainNewTarget; thanks to
									// short-circuiting, a missile that still has one never asks.
									if (tmissile.myTarget || tmissile.obtainNewTarget ()) {
										eTag = tmissile.myTarget.tag;

										relativePos = tmissile.myTarget.position - tmissile.myT.position;
										rot = Quaternion.LookRotation (relativePos);
									} else {
										// With no target and none found, the missile holds its
										// current heading; a new target found is aimed at in this
										// same step.
										rot = Quaternion.LookRotation (tmissile.myT.forward);
									}

									// Turn rate scales with speed: at a fixed step of 0.02 and
									// mySpeed 8, t is 0.02 × 8 × 0.25 = 0.04 per step.
									tmissile.myT.rotation = Quaternion.Lerp (tmissile.myT.rotation, rot, Time.deltaTime * tmissile.mySpeed * 0.25f);
									if (tmissile.myRB) {
										// Velocity is overwritten each step, so the missile flies
										// along its current heading at mySpeed whatever physics
										// did.
										tmissile.myRB.velocity = tmissile.myT.forward * tmissile.mySpeed;

										//Don't apply for planes
										if (eTag != "bomber") {
											//small offset for y position, to prevent from going underground
											Vector3 missilePos = tmissile.myRB.position;
											// Pins the missile to height 0.8 unless its target's
											// tag is "bomber".
											missilePos.y = 0.8f;
											tmissile.myRB.position = missilePos;
										}
									}
								}
							}
						}
					}
				}

				//Update all active Enemy missiles
				if (GameLogic.emissileList.Count > 0) {
					{
						// Enemy missiles are dropped only when their logic component tests false.
						for (var emissileListLoopCounter = 0; emissileListLoopCounter < GameLogic.emissileList.Count; emissileListLoopCounter++) {
							emissile = (MissileLogicEnemy)RuntimeServices.GetProperty (GameLogic.emissileList [emissileListLoopCounter], "emLogic");
							if (!emissile) {
								GameLogic.emissileList.RemoveAt (emissileListLoopCounter);
								emissileListLoopCounter--;
								continue;
							} else {
								if (emissile.myTarget || emissile.obtainNewTarget ()) {
									relativePos = emissile.myTarget.position - emissile.myT.position;
									rot = Quaternion.LookRotation (relativePos);
								} else {
									rot = Quaternion.LookRotation (emissile.myT.forward);
								}

								// Steering and the 0.8 height pin happen only while the missile
								// has a rigidbody; unlike tower missiles, there is no bomber
								// exception.
								if (emissile.myRB) {
									emissile.myT.rotation = Quaternion.Lerp (emissile.myT.rotation, rot, Time.deltaTime * emissile.mySpeed * 0.25f);
									emissile.myRB.velocity = emissile.myT.forward * emissile.mySpeed;

									//small offset for y position, to prevent from going underground
									Vector3 missilePos = emissile.myRB.position;
									missilePos.y = 0.8f;
									emissile.myRB.position = missilePos;
								}
							}
						}
					}
				}
			}

			//Handing of Enemy stuff
			if (GameLogic.enemyList.Count > 0) {
				{
					// Runs in every started state, including pause and game over, with the same
					// in-place pruning as the other lists.
					for (var enemyListLoopCounter = 0; enemyListLoopCounter < GameLogic.enemyList.Count; enemyListLoopCounter++) {
						enemy = (EnemyLogic)RuntimeServices.GetProperty (GameLogic.enemyList [enemyListLoopCounter], "eLogic");
						if (!enemy) {
							GameLogic.enemyList.RemoveAt (enemyListLoopCounter);
							enemyListLoopCounter--;
							continue;
						} else {
							// When paused, each enemy's rigidbody is put to sleep instead.
							if (!GameLogic.gamePause) {
								eRB = enemy.rigidbody;
								eT = enemy.transform;
								if (!GameLogic.gameOver) {
									//if a freeze / energy is applied
									if (GameLogic.enemyFreeze) {
										if ((eRB) && !eRB.isKinematic)
											eRB.velocity = Vector3.zero;
									} else if (enemy.myHealth > 0) {
										//Display enemy selection
										if ((eT == GameLogic.mySelectedItem) && (!enemy.mySelection.active)) {
											// Enemy selection markers follow mySelectedItem the
											// same way tower markers do.
											enemy.mySelection.active = true;
										} else {
											if ((eT != GameLogic.mySelectedItem) && enemy.mySelection.active) {
												enemy.mySelection.active = false;
											}
										}

										// The spike sinks 5 units per second until y reaches -0.5,
										// is clamped there, and only then fires.
										if (enemy._name == "Enemy Lightning Spike") {
											if (eT.position.y > -0.5f) {
												var spikePos = eT.position;
												spikePos.y -= Time.deltaTime * 5;
												eT.position = spikePos;
											} else {
												var spikePos = eT.position;
												spikePos.y = -0.5f;
												eT.position = spikePos;

												// One bolt per target, each with a fixed damage of 1
												// and the enemy's own radius.
												if (enemy.canShoot () && enemy.activeTargets ()) {
													for (var enemyLightningLoopCounter = 0; enemyLightningLoopCounter < enemy.lightningTargets.Count; enemyLightningLoopCounter++) {
														projectile = (Transform)UnityEngine.Object.Instantiate (enemy.myProjectile, enemy.myShootFrom.position, enemy.myShootFrom.rotation);
														projectile.name = enemy._name + "'s lightning";
														Lie = (LightningLogicEnemy)projectile.gameObject.GetComponent ("LightningLogicEnemy");
														Lie.myDamage = 1;
														Lie.myTarget = (Transform)enemy.lightningTargets [enemyLightningLoopCounter];
														Lie.myRadius = enemy._radius;
														Lie.myOwner = enemy;
													}
												}
											}
										} else {
											// An enemy with no move target is treated as finished:
											// it explodes and is destroyed in the else branch.
											if (enemy.target) {
												//Rotating Radar etc
												if (enemy._name == "Enemy Radar") {
													// Radar turrets spin 50 degrees per second and
													// launch a bomber whenever canShoot allows.
													enemy.myTurret.Rotate (Vector3.up * Time.deltaTime * 50);
													if (enemy.canShoot ()) {
														enemy.launchBomber ();
													}
												} else if (enemy._name == "Enemy Mech") {
													if (enemy.activeTarget ()) {
														if (enemy.canShoot ()) {
															projectile = (Transform)UnityEngine.Object.Instantiate (enemy.myProjectile, enemy.myShootFrom.position, enemy.myShootFrom.rotation);
															// Only the prefab named "missileEnemy" is registered
															// in emissileList for steering; other Mech
															// projectiles fly on their own.
															if (enemy.myProjectile.name == "missileEnemy") {
																MLe = (MissileLogicEnemy)projectile.GetComponent ("MissileLogicEnemy");
																MLe.myTarget = enemy.myTarget;
																projectile.name = "Enemy Missle";
																Physics.IgnoreCollision (projectile.collider, eT.collider);
																var em = new emissile ();
																em.emLogic = MLe;
																GameLogic.emissileList.Add (em);
															}
															if (enemy.mzBlast) {
																UnityEngine.Object.Instantiate (enemy.mzBlast, enemy.myShootFrom.position, enemy.myShootFrom.transform.rotation);
															}
														}
													}
												} else if (enemy.myTurret) {
													if (enemy.activeTarget ()) {
														relativePos = enemy.myTarget.position - enemy.myTurret.position;
														rot = Quaternion.LookRotation (relativePos);
														// Other turreted enemies turn at a fixed rate of
														// deltaTime × 4 and fire without an angle check.
														enemy.myTurret.rotation = Quaternion.Lerp (enemy.myTurret.rotation, rot, Time.deltaTime * 4);
														if (enemy.canShoot ()) {
															projectile = (Transform)UnityEngine.Object.Instantiate (enemy.myProjectile, enemy.myShootFrom.position, enemy.myShootFrom.rotation);
															projectile.name = "Enemy Projectile";
															if (projectile.collider) {
																Physics.IgnoreCollision (projectile.collider, eT.collider);
															}
															if (enemy._name == "Enemy Laser") {
																// Laser projectiles are told their target and the
																// turret they originate from.
																LaserLogicEnemy eLaser = (LaserLogicEnemy)projectile.gameObject.GetComponent (typeof(LaserLogicEnemy));
																eLaser.myTarget = enemy.myTarget;
																eLaser.myShootFrom = enemy.myTurret;
															}

															if (enemy._name == "Enemy Mortar") {
																// Mortar impulse scales with distance: a target 10
																// units away gives an impulse of 6.5 along the
																// projectile's forward.
																projectile.rigidbody.AddForce (projectile.forward * (Vector3.Distance (projectile.position, enemy.myTarget.position) * 0.65f), ForceMode.Impulse);
															}
															if (enemy.mzBlast) {
																UnityEngine.Object.Instantiate (enemy.mzBlast, enemy.myShootFrom.position, enemy.myTurret.rotation);
															}
														}
													}
												}

												// While burning, the enemy takes burnDamage every
												// step, with no source tower.
												if (enemy.myFireEmitter && (enemy.burnDamage > 0)) {
													enemy.StartCoroutine (enemy.ApplyDamage (enemy.burnDamage, null));
												}
												//shortened version of nav mesh agent
												myTempSpeed = enemy.mySpeed;	
												// Speed bands by distance to target: under 1.5 gives
												// 10%, under 2.5 gives 30%, over 5 gives 110%,
												// otherwise full speed; e.g. mySpeed 4 at distance 2
												// gives 1.2.
												enemy.myDist = Vector3.Distance (eT.position, enemy.target.position);
												if (enemy.myDist < 1.5f) {
													myTempSpeed = enemy.mySpeed * 0.1f;
												} else if (enemy.myDist < 2.5f) {
													myTempSpeed = enemy.mySpeed * 0.3f;
												} else if (enemy.myDist > 20) {
													// Checked before the over-5 band; once the target is
													// cleared, the enemy is exploded and destroyed on
													// the next step.
													enemy.target = null;
												} else if (enemy.myDist > 5) {
													myTempSpeed = enemy.mySpeed * 1.1f;
												}

												if (enemy.target) {
													relativePos = enemy.target.position - eT.position;
													rot = Quaternion.LookRotation (relativePos);
													// Turning speed uses the same banded speed, so
													// slowed enemies also turn more slowly.
													eT.rotation = Quaternion.Lerp (eT.rotation, rot, Time.deltaTime * myTempSpeed);
												}

												// The enemy always moves along its facing; the Lerp
												// above is the only steering.
												eRB.velocity = eT.forward * myTempSpeed;

												//small offset for y position, to prevent from going underground
												Vector3 enemyPos = eRB.position;
												// Pins the enemy to height 0.1 each step.
												enemyPos.y = 0.1f;
												eRB.position = enemyPos;

												//Health bar always points to east
												enemy.myHealthBar.transform.LookAt (new Vector3 (0, 0, 2000), transform.up);
											} else {
												if (enemy.myHealthSprite != null)
													SM.RemoveSprite (enemy.myHealthSprite);

												UnityEngine.Object.Instantiate (enemy.myExplosion, eT.position, Quaternion.identity);
												UnityEngine.Object.Destroy (eT.gameObject);
											}
										}
									}
								} else {
									// On game over every remaining enemy is exploded and
									// destroyed, unless a quit is in progress; enemies with a
									// target first call KillMe.
									if (!GameManager.wanttoquit) {
										if (enemy.target) {
											enemy.myMoveLogic.KillMe ();
										}
										if (enemy.myHealthSprite != null) {
											SM.RemoveSprite (enemy.myHealthSprite);
										}
										UnityEngine.Object.Instantiate (enemy.myExplosion, eT.position, Quaternion.identity);
										UnityEngine.Object.Destroy (eT.gameObject);
									}
								}
							} else {
								enemy.rigidbody.Sleep ();
							}
						}
					}
				}
			}
		}
	}

	//started via coroutine. after a delay, collects the array of towers and obstacles
	public IEnumerator doTowerThing ()
	{
		// The one-second wait lets the deferred Destroy of the dead tower finish, so the search
		// below no longer finds it.
		yield return new WaitForSeconds (1);
		// GameLogic.tws becomes all objects tagged "tower" followed by all tagged "map_element",
		// as one GameObject array.
		GameLogic.tws = (GameObject[])RuntimeServices.AddArrays (typeof(GameObject), GameObject.FindGameObjectsWithTag ("tower"), GameObject.FindGameObjectsWithTag ("map_element"));
	}

	public void Main ()
	{
	}
}
