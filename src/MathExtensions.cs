using System.Collections.Generic;

/// <summary>
/// Statistics of a set of samples (GameLogic's connection test).
/// </summary>
public static class MathExtensions
{
	/// <summary>
	/// The arithmetic mean; 0 for no samples.
	/// </summary>
	public static double Mean(List<double> values)
	{
		if (values == null || values.Count == 0)
		{
			return 0.0;
		}

		double sum = 0.0;
		foreach (double value in values)
		{
			sum += value;
		}
		return sum / values.Count;
	}

	/// <summary>
	/// The population standard deviation (the spread around the mean of exactly these samples); 0
	/// for no samples.
	/// </summary>
	public static double StandardDeviation(List<double> values)
	{
		if (values == null || values.Count == 0)
		{
			return 0.0;
		}

		double mean = Mean(values);
		double sumOfSquares = 0.0;
		foreach (double value in values)
		{
			sumOfSquares += (value - mean) * (value - mean);
		}
		return System.Math.Sqrt(sumOfSquares / values.Count);
	}
}
