// Stand-in for the uLink add-on, which can't be had here: its five components and their inspectors, empty.
using UnityEngine;

public class uLinkNetworkView : MonoBehaviour {}
public class uLinkServerAuthentication : MonoBehaviour {}
public class uLinkRegisterPrefabs : MonoBehaviour {}
public class uLinkEnterLicenseKey : MonoBehaviour {}
public class uLinkNetworkP2P : MonoBehaviour {}

namespace uLinkEditor {
	public class NetworkViewEditor : UnityEditor.Editor {}
	public class ServerAuthenticationEditor : UnityEditor.Editor {}
	public class RegisterPrefabsEditor : UnityEditor.Editor {}
	public class EnterLicenseKeyEditor : UnityEditor.Editor {}
	public class NetworkP2PEditor : UnityEditor.Editor {}
}
