using System;
using System.Linq;

public class GameEngineFixedRandom
{
	private long holdrand;

	private static GameEngineFixedRandom instance;

	/// <summary>Default constructor</summary>
	private GameEngineFixedRandom()
	{
		this.holdrand = 0;
	}

	/// <summary>Instance accessor</summary>
	/// <value>The instance.</value>
	public static GameEngineFixedRandom Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameEngineFixedRandom();
			}
			return instance;
		}
	}

	/// <summary>Sets the seed for the internal randomization algorithm.</summary>
	/// <param name="Seed">Seed.</param>
	public void Seed(int Seed)
	{
		this.holdrand = Seed;
	}

	/// <summary>Random</summary>
	/// <returns>The random.</returns>
	public int Random()
	{
		// Linear congruential step on a 64-bit state that is never masked, so it keeps growing
		// until the long multiply wraps. Same seed always gives the same sequence.
		long rnr = this.holdrand = (this.holdrand * 214013 + 2531011);
		// Keeps bits 16 to 30 of the state, so results range from 0 to 32767.
		rnr = ((rnr >> 16) & 0x7FFF);
		return (int)rnr;
	}

	/// <summary>Random</summary>
	/// <returns>The random.</returns>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	public int Random(int from, int to)
	{
		// An empty or inverted range still advances the sequence, so later draws match whether or
		// not this branch is taken.
		if (to <= from)
		{
			this.Random();
			return from;
		}

		// Both ends are inclusive; a span over 32768 values can never reach the upper end.
		return from + this.Random() % ((to - from) + 1);
	}

	/// <summary>Random</summary>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	public float Random(float from, float to)
	{
		// Scales to four decimal places, e.g. 0.5 to 1.5 picks an int in 5000..15000 and returns
		// 0.5..1.5 in 0.0001 steps.
		from *= 10000;
		to *= 10000;
		int res = Random((int)from, (int)to);
		return (res * 0.0001f);
	}

	/// <summary>selects true or false randomly.</summary>
	public bool RandomBool()
	{
		int res = Random();
		return res % 2 == 1;
	}

	/// <summary>selects true randomly at given chance (1 to 100).</summary>
	public bool RandomBool(int chance)
	{
		// Draws 0 to 99 inclusive, so chance 100 is always true.
		int res = Random(0, 99);
		return res < chance;
	}
}
