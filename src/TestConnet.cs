/*
 * Demo that wipes the store and registers a model type. It saves three named records and logs
 * those whose name contains a given substring. It then deletes the third record, renames the first
 * and saves it again, covering create, query, delete and re-save in one pass.
 */
using System;
using UnityEngine;
using ActiveStore;
using System.Linq;

public class Fuckee:ASModel<Fuckee>,ITest
{


	public Fuckee()
	{
		
	}

	#region IASSerialize implementation
	public string Name { get; set; }

	public override string ToString ()
	{
		return string.Format ("[Fuckee: ID={0}, Name={1}]", UID, Name);
	}
	#endregion


}

public class TestConnet:MonoBehaviour
{

	void Start()
	{
		testCreate ();
	}

	void testCreate()
	{
		ActiveStorer.ClearStore();
		ActiveStorer.Register<Fuckee> ();

		var do1 = new Fuckee ();
		do1.Name = "Fucker1";
		do1.Save ();

		var do2 = new Fuckee ();
		do2.Name = "Fucker2";
		do2.Save ();

		var do3 = new Fuckee ();
		do3.Name = "shit1";
		do3.Save ();

		Fuckee.Repository.Where (e => e.Name.Contains ("Fucker")).ToList ().ForEach (e => { Debug.Log ("Name have fucker:" + e.ToString ()); });
		do3.Delete ();

		do1.Name = "Fucker3";
		do1.Save ();
	}

	void testUpdate()
	{
		ActiveStorer.Register<Fuckee> ();
		ActiveStorer.Update ();
		Fuckee.Repository.Update ();
	}
}
