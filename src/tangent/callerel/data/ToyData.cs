/*
 * Turns one CSV row into a toy entry: ToyDataFromCSV holds the raw text, and ToyData parses the ID
 * into ITEM_PREDEFINED_ID and keeps the prefab name.
 */
using System;
using UnityEngine;
using tangent.callerel;
using tangent.callerel.item;

namespace tangent.callerel.data
{
	public class ToyData
	{
		public ITEM_PREDEFINED_ID ToyID;
		public string PrefabName;

		public ToyData(ToyDataFromCSV csvinfo)
		{
			ToyID = (ITEM_PREDEFINED_ID) Enum.Parse( typeof(ITEM_PREDEFINED_ID), csvinfo.ToyID );
			PrefabName = csvinfo.PrefabGameModelFile;
		}
	}

	public class ToyDataFromCSV : CSV2ClassBase
	{
		public string ToyID {get; private set;}
		public string PrefabGameModelFile {get; private set;}
	}

}
