/*
 * Loads toy rows from CSV text into a lazily created singleton dictionary keyed by
 * ITEM_PREDEFINED_ID, and answers prefab-name queries from it. SetData parses each row's ID, keeps
 * the first row seen for each ID and ignores later duplicates. DataClear empties the dictionary
 * without dropping the instance, so a later SetData refills the same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using tangent.callerel.item;

namespace tangent.callerel.data
{
	public class ToyDataManager : DataLoader
	{
		private static ToyDataManager s_objSingleton;


		Dictionary<ITEM_PREDEFINED_ID, ToyData> m_dicToyDataList;
		private ToyDataManager()
		{
			m_dicToyDataList = new Dictionary<ITEM_PREDEFINED_ID, ToyData>();
		}

		//------------------------------------------------------------------------------------------------

		public static ToyDataManager Instance
		{
			get
			{
				if( s_objSingleton == null )
				{
					s_objSingleton = new ToyDataManager();
				}
				return	s_objSingleton;
			}
		}


		public override void DataClear()
		{
			if(m_dicToyDataList != null)
				m_dicToyDataList.Clear();
		}

		//------------------------------------------------------------------------------------------------		

		public override void SetData( string strCSV )
		{
			CSV2Class<ToyDataFromCSV> csv = new CSV2Class<ToyDataFromCSV>();
			csv.Load(strCSV);

			foreach(var item in csv.All)
			{
				// The ID is parsed here and again in the ToyData constructor; an unknown name
				// throws from Enum.Parse and stops loading the remaining rows.
				ITEM_PREDEFINED_ID toyID = (ITEM_PREDEFINED_ID) Enum.Parse( typeof(ITEM_PREDEFINED_ID), item.ToyID );
				if(m_dicToyDataList.ContainsKey(toyID) == false)
				{
					m_dicToyDataList.Add(toyID, new ToyData(item));
				}
			}
		}

		/// <summary>
		/// Returns the manager's own dictionary, so changes made by the caller affect later
		/// lookups.
		/// </summary>
		public Dictionary<ITEM_PREDEFINED_ID, ToyData> GetToyDataList()
		{
			return m_dicToyDataList;
		}

		/// <summary>
		/// List order follows dictionary enumeration, which Dictionary does not guarantee.
		/// </summary>
		public List<string> GetToyPrefabNameList()
		{
			List<string> prefabNameList = new List<string>();
			foreach(var item in m_dicToyDataList)
			{
				prefabNameList.Add(item.Value.PrefabName);
			}
			return prefabNameList;
		}

		public string GetToyPrefabName(ITEM_PREDEFINED_ID toyId)
		{
			if(m_dicToyDataList.ContainsKey(toyId))
			{
				return m_dicToyDataList[toyId].PrefabName;
			}

			// An empty string, not null, means the ID has no toy entry.
			return string.Empty;
		}
	}
}
