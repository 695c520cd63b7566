/*
 * Serializable record for one store product, holding its name and identifier, request and receive
 * flags, product details and a purchase count.
 */
using UnityEngine;

[System.Serializable]


public class _StoreItem
{
			
			public bool _ReceivedData;	
		
			public bool _RequestData;
		
			public bool _RequestSent;
		
			public  string   _Name;
			public  string   _Identifier;
			public  string   productIdentifier;
			public  string   title;
			public  string   description;
			public  string   price;
			public  string  currencySymbol;
			public int Purchased;
	
	public _StoreItem(string __Name,string __Identifier)
	{
			_Name=__Name;
			_Identifier=__Identifier;
				
			_ReceivedData=false;
			_RequestData=false;
			_RequestSent=false;
		
			// Product details start as "na" or empty until they are filled in.
			productIdentifier="na";
			title="na";
			description="na";
			price="";
			currencySymbol="";
			Purchased=0;
	}
		
	
}
