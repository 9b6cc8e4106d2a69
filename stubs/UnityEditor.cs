// Stand-in for Unity's editor API: picks a component's inspector by its [CustomEditor] attribute.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEditor {
	public class CustomEditor : Attribute {
		public Type inspectedType;
		public CustomEditor(Type inspectedType){ this.inspectedType = inspectedType; }
	}

	public class Editor {
		public UnityEngine.Object target;

		public static Editor CreateEditor(UnityEngine.Object target){
			// Searches only Editor's own assembly; Unity scans all loaded editor assemblies.
			var type = typeof(Editor).Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<CustomEditor>()?.inspectedType == target.GetType()) ?? typeof(Editor);
			var editor = (Editor)Activator.CreateInstance(type);
			editor.target = target;
			return editor;
		}
	}
}
