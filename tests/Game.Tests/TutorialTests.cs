using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// Presses key count times, half a second apart, then waits `after` seconds.
	static string Presses(string key, int count, float after = 0)
	{
		var s = new StringBuilder();
		for (int i = 0; i < count; i++)
			s.Append("key ").Append(key).Append("\nwait 0.5\n");
		return s.Append("wait ").Append(after).Append('\n').ToString();
	}

	[Fact]
	public void PitchLessonComesAfterItsDialogueAndOnlyThenUnlocksPitch()
	{
		// Menu (~17.7 s): Up to Training, Accept, Virtuoso (the cursor's choice), Accept: scene 8 at ~26 s.
		// Fire and pitch are tried during the camera lesson (locked); look passes it; pitch is pressed every
		// half second from before the pitch lesson's dialogue until its panel accepts it.
		var asked = new List<int>();
		TutorialController.TutSayer ask = p => asked.Add(p.id);
		TutorialController.TutorialDialogueRequest += ask;
		string screen;
		try
		{
			screen = Start.Play("wait 18.5\nkey UpArrow\nwait 0.5\nkey Return\nwait 1\nkey Return\nwait 20\n"
				+ Presses("Z", 2) + "hold R 1\nwait 2\n" + Presses("L", 12, 2) + Presses("R", 40, 4) + "quit\n");
		}
		finally
		{
			TutorialController.TutorialDialogueRequest -= ask;
		}

		string lessonShown = "lesson title: PITCH";
		int dialogue = screen.IndexOf("radio line: Nose up, nose down. Try it.");
		int lesson = screen.IndexOf(lessonShown);
		int next = screen.IndexOf("radio line: Now roll. Keep your horizon in mind.");
		Assert.True(dialogue > 0 && lesson > dialogue && next > lesson, screen);
		Assert.Contains("lesson: Pitch up and down (R/F).", screen);
		// Using a lesson's control does not ask for that lesson's dialogue again (the look and the pitch lesson).
		Assert.Single(asked, id => id == 20110);
		Assert.Single(asked, id => id == 20010);
		// The camera lesson came first and advanced the mission (autoAdvanceMission) to objective 1.
		Assert.True(screen.IndexOf("lesson title: LOOK AROUND") < screen.IndexOf("objective: TRY THE CONTROLS"), screen);
		// Pitch moved the ship only once its lesson had unlocked it; fire stayed locked throughout.
		string before = screen.Substring(0, lesson), after = screen.Substring(lesson);
		Assert.DoesNotMatch(@"altitude: (?!300M)", before);
		Assert.Matches(@"altitude: (?!300M)", after);
		Assert.DoesNotContain("ammo 1: 899", screen);
		Assert.Equal(8, Application.loadedLevel);
		Assert.Equal(0, GameMaster.Instance.CurrentMissionIndex);
	}

	[Fact]
	public void AFailedTrainingStartsAgainWithoutTheFailurePanel()
	{
		Start.Play("wait 18.5\nkey UpArrow\nwait 0.5\nkey Return\nwait 1\nkey Return\nwait 14\nquit\n");
		GameObject ship = GameMaster.Instance.players[0].gameObject;
		ship.GetComponent<Destructible>().Hit(1000);
		Start.Wait(4f);
		Assert.Null(GameObject.Find("FailurePanel"));
		Assert.False(Object.FindObjectOfType<PostMissionDecider>().traverser.Active);
		Start.Until(() => !ship, 10f);
		Assert.Equal(8, Application.loadedLevel);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
