/*
 * Pools mEnemyInstances copies of each enemy prefab in a flat array. Each time the spawn timer,
 * refilled from GameLogic.SpawnRate, runs out, it activates one pooled enemy of a random prefab.
 * Local points to the last instance that ran Awake, so Boss can clear all enemies.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    #region Variables
    public static EnemyManager Local
    {
        get; private set;
    }
    
    public int mEnemyInstances = 8;
    public GameObject[] mEnemyPrefabs;
    
    private Enemy[] mEnemies;
    
    private float mSpawnTimer;
    
    private int[] mNextEnemy;
	#endregion
	
	#region Defaults
	private void Awake()
	{
	    Local = this;
	    
		// Prefab j owns slots j*mEnemyInstances onward; with 8 instances and three prefabs, prefab
		// 2 uses slots 16 to 23.
		mEnemies = new Enemy[mEnemyInstances*mEnemyPrefabs.Length];
		
		for(int j = 0; j < mEnemyPrefabs.Length; ++j)
		{
			for(int i = 0; i < mEnemyInstances; ++i)
			{
				mEnemies[i+j*mEnemyInstances] = ((GameObject)Instantiate(mEnemyPrefabs[j], GameLogic.SpawnPoint, Quaternion.identity)).GetComponent<Enemy>();
			}
		}
			
		
		mSpawnTimer = GameLogic.SpawnRate;
		
		mNextEnemy = new int[mEnemyPrefabs.Length];
		for(int i = 0; i < mNextEnemy.Length; ++i)
			mNextEnemy[i] = 0;
			
		DeactivateAll();
	}
	
	private void LateUpdate()
	{
		if(GameLogic.IsPaused)
			return;
		
		// Once the timer reaches zero while SpawnRate is not positive, spawning stays stopped,
		// since nothing in this class refills the timer.
		if(mSpawnTimer <= 0)
			return;
		
		mSpawnTimer -= Time.deltaTime;
		
		if(mSpawnTimer <= 0)
		{
			mSpawnTimer = GameLogic.SpawnRate;
			if(mSpawnTimer > 0)
				AddEnemy();
		}
	}
	#endregion
	
	#region Functions
	private void AddEnemy()
	{
		int random = Random.Range(0, mEnemyPrefabs.Length);
		
		// Each prefab has its own ring cursor, so the oldest copy is reused whether or not it is
		// still active.
		mEnemies[mNextEnemy[random]+random*mEnemyInstances].Activate();
		mNextEnemy[random]++;
		mNextEnemy[random] %= mEnemyInstances;
	}
	
	public void DeactivateAll()
	{
		foreach(Enemy en in mEnemies)
			en.Deactivate();
		for(int i = 0; i < mEnemyPrefabs.Length; ++i)
    		mNextEnemy[i] = 0;
	}
	
	public Enemy AddGuideEnemy(int index)
	{
		Enemy en = mEnemies[mNextEnemy[index]+index*mEnemyInstances];
		// Guide enemies are placed at (2, 2, 0) through the guide overload.
		en.Activate(true, new Vector3(2, 2, 0));
		mNextEnemy[index]++;
		mNextEnemy[index] %= mEnemyInstances;
		
		return en;
	}
	#endregion
}
