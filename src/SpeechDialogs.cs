/*
 * Fills dialogData from the parsed file, with one LevelDialogs per file entry, each holding
 * sections of lines. The query methods index that data directly as level, then section, then line.
 */
using System;
using System.Collections;

/// <summary>
/// Dialogs of a speech file (Resources/GameConfigFiles/<name>), by level index, then section, then line.
/// </summary>
public class SpeechDialogs
{
	public BetterList<LevelDialogs> dialogData = new BetterList<LevelDialogs>();

	public void ReadDialogFromFile(string fileName)
	{
		ArrayList levels = LoadLevelBase.ReadFile(fileName);
		dialogData.Clear();
		// A file that can't be read leaves dialogData empty.
		for(int i = 0; levels != null && i < levels.Count; ++i)
		{
			// a null entry is a level without dialogs in this file
			Hashtable entry = (Hashtable)levels[i];
			LevelDialogs level = new LevelDialogs();
			// A null entry still adds an empty LevelDialogs, so list indices stay equal to level
			// numbers.
			if(entry != null)
			{
				level.dialogSpeed = Convert.ToSingle(entry["dialogSpeed"]);
				foreach(ArrayList lines in (ArrayList)entry["dialogLevel"])
				{
					DialogSection section = new DialogSection();
					foreach(Hashtable line in lines)
					{
						DialogLine dialog = new DialogLine();
						dialog.isPilot = (bool)line["isPilot"];
						dialog.dialogLine1 = (string)line["dialogLine1"];
						dialog.dialogLine2 = (string)line["dialogLine2"];
						section.dialogLines.Add(dialog);
					}
					level.dialogLevel.Add(section);
				}
			}
			dialogData.Add(level);
		}
	}

	public void ClearDialogs()
	{
		dialogData.Clear();
	}

	public int GetTotalDialogsNumberForLevelAndSection(int level, int section)
	{
		// The level index is the position of the entry in the file, counting the placeholders for
		// levels without dialogs.
		return dialogData[level].dialogLevel[section].dialogLines.size;
	}

	public bool IsDialogPilotForNumberForLevelAndSection(int level, int section, int line)
	{
		return dialogData[level].dialogLevel[section].dialogLines[line].isPilot;
	}
}
