using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Training tool on the ball machine that measures angle tables for the ShotAngleCalculator. For
/// each pair of a from and a to position it launches at minAngle, then one angleStep higher after
/// each shot into the net, until a shot clears it. When every pair is done, process turns off and
/// the table for launchHeight is logged in the calculator's data form.
/// </summary>
public class AngleFinderMachine : MonoBehaviour
{
	public bool process = true;
	public float launchHeight = 1f;

	[SerializeField] private Vector3[] fromPositions = new Vector3[0];
	[SerializeField] private Vector3[] toPositions = new Vector3[0];
	[SerializeField] private float minAngle = 0f;
	[SerializeField] private float maxAngle = 45f;
	[SerializeField] private float angleStep = 0.5f;

	private List<AngleTest> tests;
	private int testIndex;
	private AngleTest listenedTest;
	private bool hitNet;

	public float AngleToTest { get; private set; }

	/// <summary>
	/// The test to launch now, after settling the shot before: one that cleared the net finishes
	/// its test, one in the net retries it one step higher (a test past maxAngle is given up). Null
	/// when every test is done.
	/// </summary>
	public AngleTest GetAngleTest()
	{
		if (tests == null)
		{
			tests = new List<AngleTest>();
			foreach (Vector3 l_from in fromPositions)
			{
				foreach (Vector3 l_to in toPositions)
				{
					tests.Add(new AngleTest(l_from, l_to));
				}
			}
			AngleToTest = minAngle;
		}

		if (listenedTest != null)
		{
			float l_launched = AngleToTest;
			AngleToTest = hitNet ? AngleToTest + angleStep : maxAngle + 1f;
			if (AngleToTest > maxAngle)
			{
				testIndex++;
				AngleToTest = minAngle;
			}

			// With no test left the caller does not report the last shot, so it is settled here.
			if (testIndex >= tests.Count)
				BallPassThrough(l_launched);
		}

		if (testIndex < tests.Count)
			return tests[testIndex];

		if (process)
		{
			process = false;
			LogTable();
		}
		return null;
	}

	/// <summary>
	/// Records p_angle, the angle of the shot before, as its test's answer when that shot cleared
	/// the net.
	/// </summary>
	public void BallPassThrough(float p_angle)
	{
		if (listenedTest != null && !hitNet)
			listenedTest.angle = p_angle;

		listenedTest = null;
	}

	/// <summary>
	/// The shot just launched belongs to the current test.
	/// </summary>
	public void ListenToBouncedBall()
	{
		listenedTest = tests[testIndex];
		hitNet = false;
	}

	public void BallHitNet()
	{
		if (listenedTest != null)
			hitNet = true;
	}

	private void LogTable()
	{
		List<string> l_entries = new List<string>();
		foreach (AngleTest l_test in tests)
		{
			if (l_test.angle >= 0f)
				l_entries.Add(ShotAngleCalculator.Entry(l_test.from, l_test.to, l_test.angle));
		}
		Debug.Log("Shot angles for height " + launchHeight + ": " + string.Join(";", l_entries.ToArray()));
	}
}
