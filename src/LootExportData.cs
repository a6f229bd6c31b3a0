/*
 * Appends the currency type to the base export as its integer in string form; an undefined
 * currency logs an error but is still written.
 */
using SyvaNix.Common;
using UnityEngine;

public class LootExportData : BaseExportData
{
	public EMoneyType moneyType;
	
	public override JSONObject GetJsonObject()
	{
		JSONObject sourceObject = base.GetJsonObject();
		
		if (moneyType == EMoneyType.Undefined)
		{
			LogWraper.LogError("ERROR: LootExportData: moneyType is undefined in object: " + name);
		}
		sourceObject.AddField("currencyType", ((int)moneyType).ToString());

        return sourceObject;
	}
}
