/*
 * Runs a timed round in which bees fly from random spawn points toward the elephant, and a click
 * sends a growing aura toward the cursor to turn them back. Start registers sounds and trigger
 * handlers, then putQ starts the background tweens and repeated bee spawning. A bee touching the
 * elephant costs a life, and running out stops everything and calls die(0). If the bg tween
 * completes first, EndGame stops play and die(1) follows once the success particle effect
 * finishes. canClick gates all input for the round, and canShoot gates each shot until the
 * progress bar refills.
 */
using UnityEngine;
using EduUtils.Interface;
using DG.Tweening;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.GameUtil;

public class ElephantRoller : MainGameScript
{

	public LifeHUD lifeHUD;
	public AudioClip goodFX, badFX, auraFX;
	public ParticleSystemCleaner goodEffectPrefab;
	public ParticleSystemCleaner poofEffectPrefab;

	public Transform backBgTransform;
	public float backBgEndX = -3.76f;
	public GameObject beePrefab;
	public Transform[] beeSpawnPoints;
	/// <summary>
	/// beeMoveSpeed and auraMoveSpeed are tween durations in seconds, so larger values mean slower
	/// movement; a deflected bee returns in 0.4 of beeMoveSpeed, e.g. 0.8 s for 2.
	/// </summary>
	public float beeSpawnTime = 2.5f, beeMoveSpeed = 2f, auraMoveSpeed = 1f, shootRechargeTime = 2f;
	public ObjectSequence elephantSequence;
	public ElephantLegController elephantLegController;
	public ElephantWheelController[] elephantWheelControllers;
	public GameObject aura;

	public Transform shootProgressBar;

	public Transform bg, forest;
	public float bgMoveTime = 60f, bgEndX = -100f;
	public float forestMoveTime = 120f, forestEndX = 150f;

	private Vector3 auraInitialPosition;

	private SoundManager sManager;
	private SoundClip goodFXClip, badFXClip, auraFXClip;



	// Use this for initialization
	void Start()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		auraFXClip = sManager.addSound(auraFX, "SFX");
		aura.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += AuraTriggerEntered;
		elephantSequence.gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += ElephantTriggerEntered;
		// Stored before any shot so ResetAura can return the aura here after each launch.
		auraInitialPosition = aura.transform.position;
		putQ();
	}

	private void ElephantTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
	{
		if (other.tag != "bee") return;

		// Killing the bee's tween before Destroy stops its OnComplete from running on a destroyed
		// object.
		other.transform.DOKill();
		Instantiate(poofEffectPrefab, other.transform.position, Quaternion.identity);
		Destroy(other.gameObject);
		elephantSequence.setCurrentChildIndex(2);
		// ResetSadFace only reverts face index 2, so a shooting face set within that second is
		// kept.
		Invoke("ResetSadFace", 1f);
		sManager.Play(badFXClip);
		// The returned value is compared as remaining lives; zero or below ends the round as a
		// loss.
		if (lifeHUD.decreaseLifes() <= 0)
		{
			canClick = false;
			// Stops both the repeating SpawnBee and any pending ResetSadFace.
			CancelInvoke();
			backBgTransform.DOKill();
			// Killing bg without completing it also drops its EndGame callback, so the win path
			// cannot follow a loss.
			bg.DOKill();
			forest.DOKill();
			GameObject[] bees = GameObject.FindGameObjectsWithTag("bee");
			if (bees.Length > 0)
				foreach (GameObject bee in bees)
				{
					bee.transform.DOKill();
					Destroy(bee);
				}
			elephantLegController.StopLegMove();
			foreach (var item in elephantWheelControllers)
			{
				item.canRotate = false;
			}
			Debug.Log("END GAME BAD");
			die(0);
		}
	}

	private void ResetSadFace()
	{
		if (elephantSequence.CurrentChildIndex == 2) elephantSequence.setCurrentChildIndex(0);
	}

	private void ResetAura()
	{
		elephantSequence.setCurrentChildIndex(0);
		aura.transform.localScale = Vector3.zero;
		aura.transform.position = auraInitialPosition;
		aura.SetActive(false);
	}

	private void AuraTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
	{
		if (other.tag != "bee") return;

		other.transform.DOKill();
		// The disabled collider keeps the returning bee from triggering the elephant or aura
		// again, and the negative x scale flips it to face away.
		other.GetComponent<CircleCollider2D>().enabled = false;
		other.transform.localScale = new Vector3(-1, 1, 1);
		other.transform.DOMove(beeSpawnPoints[Random.Range(0, beeSpawnPoints.Length)].position, beeMoveSpeed * 0.4f).OnComplete(() => { DestroyBee(other.gameObject); });
		// Stops the aura's scale and move tweens so their callbacks do not run after this reset.
		aura.transform.DOKill();
		ResetAura();
	}

	private void DestroyBee(GameObject bee)
	{
		if (bee != null) Destroy(bee);
	}

	private void putQ()
	{
		backBgTransform.DOMoveX(backBgEndX, bgMoveTime).SetEase(Ease.Linear);
		// bg reaching bgEndX after bgMoveTime is the win condition.
		bg.DOMoveX(bgEndX, bgMoveTime).SetEase(Ease.Linear).OnComplete(EndGame);
		forest.DOMoveX(forestEndX, forestMoveTime).SetEase(Ease.Linear);
		// The first bee appears after 2 s, then one every beeSpawnTime seconds.
		InvokeRepeating("SpawnBee", 2, beeSpawnTime);
		canClick = true;
	}

	private void SpawnBee()
	{
		GameObject bee = Instantiate(beePrefab, beeSpawnPoints[Random.Range(0, beeSpawnPoints.Length)].position, Quaternion.identity);
		// The target is the elephant's position at spawn; a bee that finishes its flight without
		// being removed by a trigger is poofed there.
		bee.transform.DOMove(elephantSequence.transform.position, beeMoveSpeed).SetEase(Ease.Linear).OnComplete(() =>
		{
			Instantiate(poofEffectPrefab, bee.transform.position, Quaternion.identity);
			Destroy(bee);
		});
	}

	private void EndGame()
	{
		canClick = false;
		forest.DOKill();
		CancelInvoke();
		GameObject[] bees = GameObject.FindGameObjectsWithTag("bee");
		if (bees.Length > 0)
			foreach (GameObject bee in bees)
			{
				bee.transform.DOKill();
				Destroy(bee);
			}
		elephantLegController.StopLegMove();
		foreach (var item in elephantWheelControllers)
		{
			item.canRotate = false;
		}
		sManager.Play(goodFXClip);
		ParticleSystemCleaner successEffect = Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity);
		// die(1) is deferred until the success effect reports it is done.
		successEffect.ParticleSystemDone += GoodEffectDone;
	}

	private void GoodEffectDone(ParticleSystemEvent target)
	{
		Debug.Log("END GAME GOOD");
		die(1);
	}

	public bool canClick = true;
	private bool canShoot = true;
	// Update is called once per frame
	void Update()
	{
		if (!canClick) return;

		// After a click, shooting stays locked for the 0.2 s drain plus shootRechargeTime, e.g.
		// 2.2 s with defaults.
		if (!canShoot) return;
		if (Input.GetMouseButtonDown(0))
		{
			canShoot = false;

			sManager.Play(auraFXClip);
			elephantSequence.setCurrentChildIndex(1);
			shootProgressBar.DOScaleY(0, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
			{
				shootProgressBar.DOScaleY(1, shootRechargeTime).SetEase(Ease.Linear).OnComplete(() =>
				{
					canShoot = true;
				});
			});
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Zeroing z keeps the aura on the 2D plane instead of at the camera's depth.
			mousePosition.z = 0;
			aura.SetActive(true);
			// Face index 1 is shown while the aura scales up, then reverts after 0.5 s.
			aura.transform.DOScale(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
			{
				elephantSequence.setCurrentChildIndex(0);
			});
			aura.transform.DOMove(mousePosition, auraMoveSpeed).SetEase(Ease.Linear).OnComplete(() =>
			{
				ResetAura();
			});
		}
	}


}
