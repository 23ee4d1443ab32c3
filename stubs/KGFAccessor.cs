// Stand-in for the KGF accessor: finds the scene's object of a type.
using System.Linq;
using UnityEngine;

public static class KGFAccessor
{
	public static T GetObject<T>() where T : class => Engine.itsBehaviours.OfType<T>().FirstOrDefault();
}
