/*
 * Picks one entry at random from a stream, weighted by each entry's probability, without storing
 * the entries; entries with zero or negative weight are ignored.
 */
using UnityEngine;

public class ProbabilitySelector<T> {

	public bool HasResult { get; private set; }
	public T Result { get; private set; }
	public float probSum;

	public void Consider(T entry, float prob) {
		if (prob > 0.0f) {
			if (probSum == 0.0f) {
				HasResult = true;
				Result = entry;
				probSum = prob;
			} else {
				probSum += prob;
				// With weights 1 then 3, the second entry replaces the first with chance 3/4.
				if (Random.value < prob / probSum) {
					HasResult = true;
					Result = entry;
				}
			}
		}
	}

	public void Clear() {
		HasResult = false;
		Result = default(T);
		probSum = 0.0f;
	}
}
