/*
 * Keeps a fixed catalogue of in-app store items, loads each item's purchase count from PlayerPrefs
 * on wake, and gets product details and makes purchases through StoreKitBinding. RequestData only
 * marks an item, and Update then sends every marked, unsent item in one comma-separated request;
 * productListReceived matches replies by identifier and fills in title, description, price and
 * currency. Buy raises the Purchasing flag, and the purchase callbacks clear it and set
 * Purchase_Ok or Purchase_Failed, which callers poll through BuyActive and DidBuy. A successful
 * purchase adds its quantity, saves it under the item identifier and tells the Interface component
 * found in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreController : MonoBehaviour {
	
	public List<_StoreItem> StoreList;
	
	bool Purchasing;
	bool Purchase_Failed;
	bool Purchase_Ok;
	
	
	Interface GCinterface;
	
	void Awake()
	{
		// Keeps this object, and with it the item list and purchase flags, alive across scene
		// loads.
		DontDestroyOnLoad( this );
		Purchasing= false;
		StoreList=new List<_StoreItem>();
		
		StoreList.Add(new _StoreItem("Track Pack 1","com.renlezo.trackpack1"));
		StoreList.Add(new _StoreItem("World Circuits","com.renlezo.worldcircuits1"));
		
		
		
		foreach(_StoreItem SI in StoreList)
		{
			// Items with no saved key start at 0 purchases; purchaseSuccessful writes to this same
			// key.
			SI.Purchased=PlayerPrefs.GetInt(SI._Identifier,0);
		}
		
	}

	// Use this for initialization
	void Start () {
		GameObject InterfaceObject = GameObject.FindWithTag("Interface");
		// Needs an object tagged "Interface" that carries an Interface component, or this cast or
		// the later SendPurchaseData calls fail.
		GCinterface = (Interface)InterfaceObject.GetComponent(typeof(Interface));
	}
	
	void OnDisable()
	{
	}
	
	
	// Searches the list of items for an exact item string match and returns its list index
	int FindItem(string s)
	{
		// Returns the position of the first item whose identifier equals s. For example, the
		// second catalogue identifier gives 1, and an unknown one gives -1.
		int j=0;
		foreach(_StoreItem SI in StoreList)
		{			
			string s2=SI._Identifier;
			if (s==s2)
			{
				return(j);
			}
			j++;
		}
		Debug.Log("Cant find store item :"+s);
		return(-1);
	}
	
	int FindItemSlot(string s)
	{
		int j=0;
			foreach(_StoreItem SI in StoreList)
		{			
				string s2=SI._Identifier;
			if (s==s2)
			{
				return(j);
			}
			j++;
		}
		Debug.Log("Slot Cant find store item :"+s);
		return(-1);
	}
	
	//Requests data from store with customizable name
	public void RequestData(string s)
	{
		int j=FindItem(s);
		if (j==-1) return;
		// Marks only items that have neither received data nor sent a request, so repeated calls
		// queue nothing twice.
		if(!StoreList[j]._ReceivedData)
		if(!StoreList[j]._RequestSent)
		{
			//if this item hasnt sent a request yet, trigger the secondary flag
			//and the main loop will send it.	
			//(Store apparently can only do one request at once)
			StoreList[j]._RequestData=true;	
		}
	}
	
	public int GetPurchased(string ident)
	{
		int j=FindItem(ident);
		if(j==-1)
		{
			Debug.Log("GetPurchased cant find:"+ident);
		}
		// An unknown identifier counts as 0 purchases.
		if(j>=0) return(StoreList[j].Purchased);
		return(0);
	}
	
	/// <summary>
	/// The index-based accessors do no range check, so the index must be below StoreList.Count.
	/// </summary>
	public int GetPurchasedByIndex(int index)
	{	
		return(StoreList[index].Purchased);
	}
	
	public string RequestNameWithIndex(int Index)
	{
		return(StoreList[Index]._Name);
	}
	
	public void TestBuy(int Index)
	{
		GCinterface.SendPurchaseData(StoreList[Index]._Identifier);
		StoreList[Index].Purchased++;
	}
	
	public string RequestDescWithIndex(int Index)
	{
		
		
		return(StoreList[Index].description);
	}

	public string RequestCostWithIndex(int Index)
	{
		
		// For example, the symbol "$" and price "0.99" give "Cost $0.99".
		string s="Cost "+StoreList[Index].currencySymbol+string.Empty+ StoreList[Index].price;
		return(s);
	}
	
	public void Buy(int Index)
	{
		// Resets the flags before starting, so BuyActive is true and DidBuy is false until a
		// purchase callback arrives.
		Purchasing=true;
		Purchase_Failed=false;
		Purchase_Ok=false;
		StoreKitBinding.purchaseProduct( StoreList[Index]._Identifier, 1 );
	}
	
	public bool BuyActive()
	{
		return(Purchasing);
	}
	
	public bool DidBuy()
	{
		return(Purchase_Ok);
	}
	
	
	void Update()
	{
		
		string s=string.Empty;
		int NumRequests=0;
		foreach(_StoreItem SI in StoreList)
		{
		
			if(SI._RequestData)
			{
				//if not already sent, but requested, send the request
				if (!SI._RequestSent)
				{
					SI._RequestSent=true;	
					// Two marked items give "id1,id2,". Setting _RequestSent here means each item
					// is sent once, although _RequestData stays set.
					s+=SI._Identifier+",";
					NumRequests++;
				}
			}
		}
		if (NumRequests>0)
		{
			Debug.Log("Store Request Sent "+s);
			StoreKitBinding.requestProductData(s);
		}
	}

	void productListReceived( List<StoreKitProduct> productList )
	{
		Debug.Log( "total productsReceived: " + productList.Count );
		int index;
		// display all products we have loaded from the iTunes store
		foreach (StoreKitProduct product in productList)
		{
			// Returned products that are not in the catalogue are logged but change no item.
			index=FindItemSlot(product.productIdentifier);
			if(index>=0)
			{
				StoreList[index]._ReceivedData=true;
				StoreList[index].title=product.title;
				StoreList[index].description=product.description;
				StoreList[index].price=product.price;
				StoreList[index].currencySymbol=product.currencySymbol;	
			}
			Debug.Log( product.ToString() + "\n" );
		}
	}
	
	
	void receiptValidationFailed( string error )
	{
		Debug.Log( "receipt validation failed with error: " + error );
	}


	void receiptValidationSuccessful()
	{
		Debug.Log( "receipt validation successful" );
	}
	
	
	void purchaseFailed( string error )
	{
		Debug.Log( "purchase failed with error: " + error );
		// A failure and a cancel leave the same state.
		Purchasing=false;
		Purchase_Failed=true;		
	}
	
	
	void purchaseCancelled( string error )
	{
		Debug.Log( "purchase cancelled with error: " + error );
		Purchasing=false;
		Purchase_Failed=true;
	}

	void purchaseSuccessful(string productIdentifier,string receipt, int quantity )
	{
		int m=FindItemSlot(productIdentifier);
		if (m>=0)
		{
			Debug.Log("Purchase");
			// Adds the quantity the store reports (Buy asks for 1) and saves the new total.
			StoreList[m].Purchased+=quantity;
			PlayerPrefs.SetInt(StoreList[m]._Identifier,StoreList[m].Purchased);
		}
			Debug.Log( "purchased product: " + productIdentifier + ", quantity: " + quantity );

		// These lines run even when the identifier is not in the catalogue.
		Purchasing=false;
		Purchase_Ok=true;

		GCinterface.SendPurchaseData(productIdentifier);
	}

	
}
