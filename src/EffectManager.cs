/*
 * Keeps a fixed pool of effect sprites, mEffectInstances copies per prefab, in one flat array
 * where the slot of instance i of type t is t * mEffectInstances + i. Each type has a round-robin
 * cursor in mNextAttack, and the spawn methods activate the instance under it, restart it as a
 * one-shot and advance the cursor. Update then drifts the active instances of types 4 to 7. Start
 * must run before any spawn call, because it builds both arrays.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour
{
	public GameObject[] mAttackPrefabs;
	public AudioClip[] mAudioClips;
	private SpriteAnimation[] mAttacks;
	
	public int mEffectInstances = 5;
	
	
	private int[] mNextAttack;
	
	private Vector3 mBangAttackStart = new Vector3(2, 0.5f, 0);
	
	public float mVolume = .5f;
	
	void Start()
	{
		// With 9 prefabs and 5 instances this makes 45 entries, and prefab 7 owns entries 35 to
		// 39.
		mAttacks = new SpriteAnimation[mAttackPrefabs.Length * mEffectInstances];
		for(int i = mAttackPrefabs.Length - 1; i >= 0; i--)
		{
			for(int j = 0; j < mEffectInstances; j++)
			{
				// Copies of prefab 4 start at mBangAttackStart and all others start at the origin.
				// The result of GetComponent is stored as is.
				mAttacks[j + i * mEffectInstances] = 
					(Instantiate(mAttackPrefabs[i], (i == 4) ? mBangAttackStart : Vector3.zero,
						Quaternion.identity) as GameObject).GetComponent<SpriteAnimation>();
			}
		}
		

		mNextAttack = new int[mAttackPrefabs.Length];
		// The pool starts hidden, so effects appear only when a spawn method activates them.
		DeactivateAll();		
	}
	
	void Update()
	{
		// While the game is paused, no effect moves.
		if (GameLogic.IsPaused) 
			return;
		
		// Types 4 and 7, used by BangAttack and BangPerfectAttack, drift right at 6.5 units per
		// second.
		int type = 4;
		for(int i = 0; i < mEffectInstances; i++)
		{
			if(mAttacks[type * mEffectInstances + i].gameObject.active)
			mAttacks[type * mEffectInstances + i].transform.position += 
				Vector3.right * Time.deltaTime * 6.5f;		
		}
		
		type = 7;
		for(int i = 0; i < mEffectInstances; i++)
		{
			if(mAttacks[type * mEffectInstances + i].gameObject.active)
			mAttacks[type * mEffectInstances + i].transform.position += 
				Vector3.right * Time.deltaTime * 6.5f;		
		}
		
		// Type 5, used for death explosions, moves left at GameLogic.MoveSpeed units per second.
		type = 5;
		for(int i = 0; i < mEffectInstances; i++)
		{
			if(mAttacks[type * mEffectInstances + i].gameObject.active)
			mAttacks[type * mEffectInstances + i].transform.position += 
				Vector3.left * GameLogic.MoveSpeed * Time.deltaTime;		
		}
		
		// Type 6 text rises diagonally, 2 units right and 1 unit up per second.
		type = 6;
		for(int i = 0; i < mEffectInstances; i++)
		{
			if(mAttacks[type * mEffectInstances + i].gameObject.active)
			mAttacks[type * mEffectInstances + i].transform.position += 
				2*Vector3.right * Time.deltaTime  + Vector3.up * Time.deltaTime;		
		}
	}
	
	public void AddAttack(string name)
	{
		// The cursor reuses instances in turn, so the sixth call with 5 instances restarts slot 0
		// even if it is still playing.
		int index = GetIndex(name, false);
		mAttacks[mNextAttack[index] + index * mEffectInstances].Activate();
		mAttacks[mNextAttack[index] + index * mEffectInstances].RunAnimationOnce();
		mNextAttack[index]++;
		// The cursor wraps: with 5 instances it runs 0, 1, 2, 3, 4, 0.
		mNextAttack[index] %= mEffectInstances;
		
		// The clip index comes from the same name with the sound flag set, so it can differ from
		// the pool index. For example, "Bomb" alone uses pool 0 but clip 5.
		audio.PlayOneShot(mAudioClips[GetIndex(name, true)], mVolume);
	}
	
	public void BangAttack(float y)
	{
		int index = 4;
		mAttacks[mNextAttack[index] + index * mEffectInstances].Activate();
		mAttacks[mNextAttack[index] + index * mEffectInstances].RunAnimationOnce();
		// The position is set after Activate, and y lifts the effect above mBangAttackStart. For
		// example, y = 1 gives (2, 1.5, 0).
		mAttacks[mNextAttack[index] + index * mEffectInstances].transform.position = mBangAttackStart + Vector3.up * y;
		mNextAttack[index]++;
		mNextAttack[index] %= mEffectInstances;
	}
	
	public void BangPerfectAttack(float y)
	{
		int index = 7;
		mAttacks[mNextAttack[index] + index * mEffectInstances].Activate();
		mAttacks[mNextAttack[index] + index * mEffectInstances].RunAnimationOnce();
		mAttacks[mNextAttack[index] + index * mEffectInstances].transform.position = mBangAttackStart + Vector3.up * y;
		mNextAttack[index]++;
		mNextAttack[index] %= mEffectInstances;
		
		audio.PlayOneShot(mAudioClips[6], mVolume);
	}
	
	private void DeathExplosion(Vector3 pos)
	{
		int index = 5;
		mAttacks[mNextAttack[index] + index * mEffectInstances].Activate();
		mAttacks[mNextAttack[index] + index * mEffectInstances].RunAnimationOnce();
		mAttacks[mNextAttack[index] + index * mEffectInstances].transform.position = pos;
		mNextAttack[index]++;
		mNextAttack[index] %= mEffectInstances;
	}
	
	private void SpawnText(Vector3 pos)
	{
		int index = 6;
		mAttacks[mNextAttack[index] + index * mEffectInstances].Activate();
		mAttacks[mNextAttack[index] + index * mEffectInstances].RunAnimationOnce();
		// Shows a random frame from 0 to 11, because the integer Random.Range excludes its upper
		// bound.
		mAttacks[mNextAttack[index] + index * mEffectInstances].SetFrame(Random.Range(0, 12));
		mAttacks[mNextAttack[index] + index * mEffectInstances].transform.position = pos;
		mNextAttack[index]++;
		mNextAttack[index] %= mEffectInstances;
	}
	
	private void SpawnPerfectText(Vector3 pos)
	{
		int index = 8;
		mAttacks[mNextAttack[index] + index * mEffectInstances].Activate();
		mAttacks[mNextAttack[index] + index * mEffectInstances].RunAnimationOnce();
		mAttacks[mNextAttack[index] + index * mEffectInstances].transform.position = pos;
		mNextAttack[index]++;
		mNextAttack[index] %= mEffectInstances;
	}
	
	/// <summary>
	/// Always spawns an explosion. Ordinary kills add text 0.5 to 2 units above pos and 0.3 units
	/// left. Perfect kills that are not bosses show perfect text at a fixed (7, 3, 0). Bosses get
	/// no text.
	/// </summary>
	public void DeathExplosion(Vector3 pos, bool sound, bool perfect, bool boss)
	{
		DeathExplosion(pos);
		if(!perfect && !boss)
			SpawnText(pos + Vector3.up * Random.Range(.5f, 2f) + Vector3.left * .3f);
		else if(!boss)
			SpawnPerfectText(Vector3.up * 3 + Vector3.right * 7);
		
		if(sound)
			audio.PlayOneShot(mAudioClips[4], mVolume);
	}
	
	private int GetIndex(string name, bool sound)
	{
		// The flags are summed: "Sphere" gives 1, "Cat" 2, "Ufo" 3 and anything else 0. "Bomb"
		// adds 5 only when a sound index is requested.
		return (name.Contains("Sphere") ? 1 : 0) + (name.Contains("Cat") ? 2 : 0) 
		+ (name.Contains("Ufo") ? 3 : 0) + (name.Contains("Bomb") ? (sound ? 5 : 0) : 0);
	}
	
	private void DeactivateAll()
	{
		foreach(SpriteAnimation attack in mAttacks)
		{
			attack.Deactivate();
		}
	}
}
