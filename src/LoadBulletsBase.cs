/*
 * Decodes the named config file into a fresh list of BulletDefinition, one per JSON entry in file
 * order. The callback runs before InitBulletsDefinition returns, and a missing file reports false
 * and leaves the old list as it was.
 */
using System;
using System.Collections;

/// <summary>
/// Reads the bullet definitions (Resources/GameConfigFiles/BulletsList); bulletType is the _BulletTypes name.
/// </summary>
public class LoadBulletsBase
{
	public BetterList<BulletDefinition> bulletDefinitionsList = new BetterList<BulletDefinition>();

	public void InitBulletsDefinition(string fileName, Action<bool> callback)
	{
		ArrayList bullets = LoadLevelBase.ReadFile(fileName);
		if(bullets == null)
		{
			callback(false);
			return;
		}

		bulletDefinitionsList.Clear();
		for(int i = 0; i < bullets.Count; ++i)
		{
			Hashtable entry = (Hashtable)bullets[i];
			BulletDefinition bullet = new BulletDefinition();
			bullet.prefabName = (string)entry["prefabName"];
			// The name must match a _BulletTypes member exactly, or Enum.Parse throws.
			bullet.bulletType = (_BulletTypes)Enum.Parse(typeof(_BulletTypes), (string)entry["bulletType"]);
			bullet.speed = Convert.ToSingle(entry["speed"]);
			bullet.lifetime = Convert.ToSingle(entry["lifetime"]);
			bullet.damage = Convert.ToInt32(entry["damage"]);
			bullet.spreadFactor = Convert.ToSingle(entry["spreadFactor"]);
			bullet.healthBullet = Convert.ToInt32(entry["healthBullet"]);
			bulletDefinitionsList.Add(bullet);
		}
		callback(true);
	}
}
