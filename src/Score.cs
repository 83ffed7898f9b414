/*
 * Holds one side's tennis score and converts raw point counts into called values.
 */
using System;

[Serializable]
public class Score {
	public int points;
	public int games;
	public int sets;
	public bool advantage;
	public bool isBigLeadingPoint;
	
	public Score() {
		Reset();
	}
	// returns proper score in scoring language (15, 30, 40, etc.)
	public int GetPoints {
		// Points 0, 1, 2 read 0, 15, 30; 3 reads 40, not 45.
		get { return points != 3 ? points * 15 : 40; }
	}
	
	public void Reset() {
		points = games = sets = 0;
		advantage = isBigLeadingPoint = false;
	}
	
	public void AddScore() {
		points++;
	}
}
