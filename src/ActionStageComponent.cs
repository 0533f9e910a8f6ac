/*
 * Plain data classes nest stage settings: each stage holds a speed, bonus values and grids of
 * active cell indexes.
 */
using UnityEngine;

	public class ActionGrid
	{
		public ActiveGrid[] activeGrid;
	}
	public class ActionStage
	{
		public int stageSpeed;
		public int bonusBubbleForGift;
		public string bonusGift;
		public ActionGrid[] actionGrid;
	}
	
	public class ActionStageComponent
	{
		public ActionStage[] actionStage;
	}
	
	public class ActiveGrid
	{
		public int grid;
	}
