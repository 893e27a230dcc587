/*
 * One tile section: number, prefab name, following section and disallowed section numbers.
 */
using System.Collections.Generic;

public class TileSectionData
{
	public int sectionNumber;
	public string prefabTileSectionName = string.Empty;
	public int nextSection;
	public List<int> notAllowedSection = new List<int>();
}
