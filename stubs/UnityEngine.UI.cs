// A stand-in for the Unity engine's UI, not the engine.
namespace UnityEngine.UI;

public class Text : Behaviour {
	public string text = "";
}

public class Image : Behaviour { }
