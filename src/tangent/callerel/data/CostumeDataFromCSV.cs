/*
 * Raw costume row as read by CSV2Class; CostumeData turns PaymentType and NeedBaseCostume into
 * their runtime forms.
 */
using UnityEngine;

namespace tangent.callerel.data {
	// Costume CSV 원시 데이터. 
	public class CostumeDataFromCSV : CSV2ClassBase 
	{
		public int	CharacterID {get; private set;}
		public int	CostumeID {get; private set;}
		public string	PrefabUIModelFile {get; private set;}
		public string	PrefabGameModelFile {get; private set;}
		public string	PaymentType {get; private set;}
		public int		Price {get; private set;}
		public int		NeedBaseCostume { get; private set; }
	}
}
