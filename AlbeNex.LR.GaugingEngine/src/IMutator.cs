/*
 * Contract for changing cloneable items singly or as a sequence, with CanMutate to test an item
 * first.
 */
using System;
using System.Collections.Generic;

namespace AlbeNex.LR.GaugingEngine
{
	interface IMutator<T> where T : ICloneable
	{
		T Mutate(T t);
		bool CanMutate(T t);
		IEnumerable<T> Mutate(IEnumerable<T> targets);
		string OutputMessage { get; }
        void Reset();
	}
}
