using System.Linq;
using UnityEngine;
using Xunit;
public class ZzDoorScratch
{
	[Fact]
	public void Scratch()
	{
		foreach (var name in new[]{"ATriggeredCutsceneIsSkippedAndMovesThePlayerAndTheBossDeathLoadsTheNextLevel","DoorsOpenByTheirActionTriggerKnifeAndLockAndACellDoorCloses","TheTutorialShowsEachSlideForItsTimeAndGivesThePistolHealthPackAndAmmo","LevelTriggersAndPickupsActWhenThePlayerComes","BattleCamerasMoveOnToTheNextLiveOneAndToTheTopWhenTheOthersAreDead"})
		{
			try { typeof(DoorTests).GetMethod(name).Invoke(new DoorTests(), null); } catch (System.Exception e) { System.Console.WriteLine(e.InnerException?.Message); }
			System.IO.File.AppendAllText("/tmp/doorslog.txt", "== " + name + "\n" + string.Join("\n", Engine.Log.Distinct()) + "\n");
		}
	}
}
