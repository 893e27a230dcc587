/*
 * Plain data holder for one bullet kind: prefab, type, motion, damage and health.
 */
using EnumDef;

public class BulletDefinition
{
	public string prefabName = string.Empty;
    public _BulletTypes bulletType;
	public float speed;
	public float lifetime;
	public int damage;
	public float spreadFactor;
    public int healthBullet;
}
