using UnityEngine;
using System.IO;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class ReceiveAudio : MonoBehaviour {
	

	private Process audioProcess;
	/// Whether or not to redirect the ffplay log to the Unity console (useful for debugging)
	private bool isDebugging = false;
	private bool isReceivingAudio=false;



	void Start(){
		
	}
	void OnGUI(){
		if (Network.isClient) {
			if(isReceivingAudio==false){
				if(GUI.Button(new Rect(10, 60, 140, 20), "ReceiveAudio")){
					StartFfplay(true);	
				}	
			}else{
				if(GUI.Button(new Rect(10, 60, 140, 20), "StopReceivingAudio")){
					StopFfplay();
				}
			}
			
		}
	}
	void Update(){
		
	}
	void OnDestroy(){
		if (isReceivingAudio)
			StopFfplay();
	}
	
	private string ffplay(){
		return Application.streamingAssetsPath +"/ffplay/windows/ffplay.exe";
	
	}
	
	/// <summary>
	/// Starts the ffplay audio receiving process
	/// </summary>
	public void StartFfplay(bool debug=false)
	{
			
			isReceivingAudio=true;
			this.isDebugging = debug;
			audioProcess = StartProcess(ffplay(), "-fflags nobuffer -autoexit -nodisp udp://127.0.0.1:5006");
			if (audioProcess == null) {
				isReceivingAudio=false;
				return;
			}
			audioProcess.EnableRaisingEvents=true;
			audioProcess.Exited += new EventHandler(ForcedExit);//注册状态改变 调用ForcedExit方法
	}
	
	public void StopFfplay(){
			isReceivingAudio=false;
			if (!audioProcess.HasExited)
				audioProcess.Kill();
			audioProcess.Close ();
	}
	
	private void ForcedExit(object sender, EventArgs e) {
		if (isReceivingAudio) {
			UnityEngine.Debug.LogError ("Exporting exited by force, detach bugger if attached.");
			StopFfplay();
		}
	}
	
	public void DataReceived(object e, DataReceivedEventArgs outLine) {
		MonoBehaviour.print ("" + DateTime.Now + " - " + outLine.Data);
	}
	
	/// <summary>
	/// Starts a new process.
	/// </summary>
	/// <returns>The process.</returns>
	/// <param name="processName">Process name.</param>
	/// <param name="arguments">Arguments.</param>
	private Process StartProcess(string processName, string arguments) {
		// Check to make sure that ffplay exists in the specified location before continuing
		if (File.Exists(processName) == false) {
			UnityEngine.Debug.LogError ("ffplay is located in wrong location, please make sure that the following path is correct: " + processName);
			return null;
		}
		
		// New Process using the ffplay file.
		Process process = new Process();
		process.StartInfo.FileName = processName;
		process.StartInfo.Arguments = arguments;

		// Redirect the output if a debug session is taking place
		if (isDebugging) {
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.RedirectStandardError = true;
			process.OutputDataReceived += new DataReceivedEventHandler(DataReceived);
			process.ErrorDataReceived += new DataReceivedEventHandler(DataReceived);
		}
		
		process.StartInfo.CreateNoWindow = true;
		process.StartInfo.UseShellExecute = false;

		// Start ffplay.
		process.Start ();
		
		// if redirect is set, start reading.
		if (isDebugging) {
			process.BeginErrorReadLine();
			process.BeginOutputReadLine();
		}
			
		
		return process;
	}
	
	
}
