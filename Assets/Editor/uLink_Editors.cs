/*
 * Binds five uLink components to Unity inspector editors; every class here is empty and takes its
 * behavior from a base editor in the uLinkEditor namespace.
 */
using UnityEditor;
using UnityEngine;

/// <summary>
/// The CustomEditor attribute makes Unity pick this subclass when a uLinkNetworkView is inspected.
/// </summary>
[CustomEditor(typeof(uLinkNetworkView))]
public class uLinkNetworkViewEditor : uLinkEditor.NetworkViewEditor
{
}

[CustomEditor(typeof(uLinkServerAuthentication))]
public class uLinkServerAuthenticationEditor : uLinkEditor.ServerAuthenticationEditor
{
}

[CustomEditor(typeof(uLinkRegisterPrefabs))]
public class uLinkRegisterPrefabsEditor : uLinkEditor.RegisterPrefabsEditor
{
}

[CustomEditor(typeof(uLinkEnterLicenseKey))]
public class uLinkEnterLicenseKeyEditor : uLinkEditor.EnterLicenseKeyEditor
{
}

[CustomEditor(typeof(uLinkNetworkP2P))]
public class uLinkNetworkP2PEditor : uLinkEditor.NetworkP2PEditor
{
}
