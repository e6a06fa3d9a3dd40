/*
 * Provides a fixed table of stage definitions, looked up by a stage name such as "Stage1-1" and
 * built once by the class's static initializer. Each entry's key repeats the first constructor
 * argument. The third argument equals the number before the hyphen: 1 for the four Stage1 entries
 * and 2 for the four Stage2 entries.
 */
using System;
using System.Collections.Generic;

public partial class StageData_Stage12 {
	/// <summary>
	/// StringComparer.Ordinal makes lookups exact and case-sensitive, so "stage1-1" would not find
	/// "Stage1-1". The initializer calls Add for each entry, so a repeated key would throw
	/// ArgumentException when the class is first initialized. Every entry passes a ten-element
	/// string array, a ten-element int array, 2700 and a five-element string array. Within each
	/// group of four, the entries differ only in their name. The Stage1 and Stage2 groups also
	/// differ in both ten-element arrays and in the five-element array.
	/// </summary>
	public static Dictionary<string, StageData> StageDataDict = new Dictionary<string, StageData> (StringComparer.Ordinal) {
		{
			"Stage1-1",
			new StageData("Stage1-1", 50, 1, new string[10] { "Zhugeliang", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodOuma", "GodNinky" }, new int[10] { 0, 0, 30, 30, 60, 60, 120, 120, 180, 240 }, 2700, new string[5] { "EnemyChar9", "EnemyChar10", "EnemyChar10", "EnemyChar10", "EnemyChar10" })
		},
		{
			"Stage1-2",
			new StageData("Stage1-2", 50, 1, new string[10] { "Zhugeliang", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodOuma", "GodNinky" }, new int[10] { 0, 0, 30, 30, 60, 60, 120, 120, 180, 240 }, 2700, new string[5] { "EnemyChar9", "EnemyChar10", "EnemyChar10", "EnemyChar10", "EnemyChar10" })
		},
		{
			"Stage1-3",
			new StageData("Stage1-3", 50, 1, new string[10] { "Zhugeliang", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodOuma", "GodNinky" }, new int[10] { 0, 0, 30, 30, 60, 60, 120, 120, 180, 240 }, 2700, new string[5] { "EnemyChar9", "EnemyChar10", "EnemyChar10", "EnemyChar10", "EnemyChar10" })
		},
		{
			"Stage1-4",
			new StageData("Stage1-4", 50, 1, new string[10] { "Zhugeliang", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodOuma", "GodNinky" }, new int[10] { 0, 0, 30, 30, 60, 60, 120, 120, 180, 240 }, 2700, new string[5] { "EnemyChar9", "EnemyChar10", "EnemyChar10", "EnemyChar10", "EnemyChar10" })
		},
		{
			"Stage2-1",
			new StageData("Stage2-1", 50, 2, new string[10] { "Zhugeliang", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodOuma", "GodNinky", "GodEnki" }, new int[10] { 0, 0, 30, 30, 30, 60, 60, 180, 120, 240 }, 2700, new string[5] { "EnemyChar16", "EnemyChar20", "EnemyChar20", "EnemyChar20", "EnemyChar20" })
		},
		{
			"Stage2-2",
			new StageData("Stage2-2", 50, 2, new string[10] { "Zhugeliang", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodOuma", "GodNinky", "GodEnki" }, new int[10] { 0, 0, 30, 30, 30, 60, 60, 180, 120, 240 }, 2700, new string[5] { "EnemyChar16", "EnemyChar20", "EnemyChar20", "EnemyChar20", "EnemyChar20" })
		},
		{
			"Stage2-3",
			new StageData("Stage2-3", 50, 2, new string[10] { "Zhugeliang", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodOuma", "GodNinky", "GodEnki" }, new int[10] { 0, 0, 30, 30, 30, 60, 60, 180, 120, 240 }, 2700, new string[5] { "EnemyChar16", "EnemyChar20", "EnemyChar20", "EnemyChar20", "EnemyChar20" })
		},
		{
			"Stage2-4",
			new StageData("Stage2-4", 50, 2, new string[10] { "Zhugeliang", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodEnki", "GodOuma", "GodNinky", "GodEnki" }, new int[10] { 0, 0, 30, 30, 30, 60, 60, 180, 120, 240 }, 2700, new string[5] { "EnemyChar16", "EnemyChar20", "EnemyChar20", "EnemyChar20", "EnemyChar20" })
		}
	};
}
