/*
 * Holds credit records and a collection that reads them from a JSON array string and writes them
 * back with ToString.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class RemoteCredit
{
	public RemoteCredit(string productType, string message, int quantity, string source )
	{
		ProductType = productType;
		Message = message;
		Quantity = quantity;
		Source = source;
	}

	public string ProductType { get; set; }
	public string Message { get; set; }
	public int Quantity { get; set; }
	public string Source { get; set; }
}

public class RemoteCreditCollection
{
	public List <RemoteCredit> RemoteCreditList;

	public RemoteCreditCollection (string remoteCredits)
	{
		// Null or empty input gives an empty list; JSON that fails to parse is logged and also
		// gives an empty list instead of throwing.
		if (string.IsNullOrEmpty (remoteCredits)) {
			RemoteCreditList = new List<RemoteCredit> ();
		}
		else {
			try{
				RemoteCreditList = JsonConvert.DeserializeObject <List <RemoteCredit> > (remoteCredits);
			} catch
			{
				Debug.Log ("Input credits are corrupt");
				RemoteCreditList = new List <RemoteCredit> ();
			}
		}
	}

	public override string ToString ()
	{
		return JsonConvert.SerializeObject (RemoteCreditList);
	}
}
