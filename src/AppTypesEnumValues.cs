using System;

/// <summary>
/// Every value of the enums the code walks through.
/// </summary>
public static class AppTypesEnumValues
{
	public static readonly EPerkType[] EPerkTypeValues = (EPerkType[])Enum.GetValues(typeof(EPerkType));

	public static readonly EGameRoundStatisticType[] EGameRoundStatisticTypeValues = (EGameRoundStatisticType[])Enum.GetValues(typeof(EGameRoundStatisticType));
}
