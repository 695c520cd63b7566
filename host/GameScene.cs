// The race and editor scenes (being written).
using UnityEngine;

public static partial class Host
{
	static void BuildGame() { }
	static void BuildEditor() { }
}
