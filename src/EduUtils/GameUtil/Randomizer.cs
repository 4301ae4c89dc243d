using System;
using System.Collections.Generic;

namespace EduUtils.GameUtil
{
	// Draws ints from [Min, Max], both ends included, none twice until its rule is reset.
	public class Randomizer
	{
		public RandomRule randomRule;
		bool autoReset;

		public int Min { get { return randomRule.min; } }
		public int Max { get { return randomRule.max; } }

		public Randomizer(int min, int max, bool autoReset = true)
		{
			randomRule = new RandomRule(min, max);
			this.autoReset = autoReset;
		}

		// Draws indices of the array.
		public Randomizer(Array items, bool autoReset = true) : this(0, items.Length - 1, autoReset)
		{
		}

		public int getRandom()
		{
			return getRandom(autoReset);
		}

		// An exhausted pool resets itself first when autoReset is on; otherwise drawing from it throws.
		public int getRandom(bool autoReset)
		{
			if (autoReset && !randomRule.hasNumbersLeft()) randomRule.Reset();
			return randomRule.draw();
		}
	}

	// The pool of a Randomizer: the numbers drawn so far are blocked.
	public class RandomRule
	{
		internal int min, max;
		List<int> blocks = new List<int>();

		internal RandomRule(int min, int max)
		{
			this.min = min;
			this.max = max;
		}

		public int getNumbersLeft()
		{
			return Math.Max(0, max - min + 1 - blocks.Count);
		}

		public bool hasNumbersLeft()
		{
			return getNumbersLeft() > 0;
		}

		public void Reset()
		{
			blocks.Clear();
		}

		// The last number drawn and still blocked, or min - 1 if there is none.
		public int getLastBlock()
		{
			return blocks.Count > 0 ? blocks[blocks.Count - 1] : min - 1;
		}

		// Makes a drawn number drawable again.
		public void removeBlock(int number)
		{
			blocks.Remove(number);
		}

		internal int draw()
		{
			if (!hasNumbersLeft()) throw new InvalidOperationException("Randomizer: no numbers left in [" + min + ", " + max + "]");
			int pick = UnityEngine.Random.Range(0, getNumbersLeft());
			for (int n = min; ; n++)
			{
				if (blocks.Contains(n)) continue;
				if (pick-- == 0)
				{
					blocks.Add(n);
					return n;
				}
			}
		}
	}
}
