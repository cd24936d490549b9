/*
 * Exception that carries the RegionEndCondition for the finished region.
 */
using System;

namespace BeastBreaker.Expedition
{
	public class RegionCompleteException : Exception
	{
		public RegionEndCondition endCondition;

		public RegionCompleteException(RegionEndCondition endCondition) : base("BeastBreaker Fight Complete")
		{
			this.endCondition = endCondition;
		}
	}
}
