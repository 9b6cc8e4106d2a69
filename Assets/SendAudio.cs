/*
 * Turns received byte chunks back into floats and queues them. Once 500000 floats are queued and
 * nothing is playing, they become a stereo clip, played by a coroutine that pauses after the clip
 * length. Incoming data keeps queuing meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SendAudio : MonoBehaviour {
	
	public float[] audioDatafloat;
	private int bufferSize;
	private int numBuffers;
	
	int outputRate = 44100;
	string fileName = "recTest.wav";
	int headerSize = 44; //default for uncompressed wav
	bool recOutput = false;
	
	System.IO.FileStream fileStream; 
	
	private List<float> audiobuffer; 
	private float lastTimestamp=0;
	bool startPlaying=false;
	
	int i;
	
	void Awake () { 
		
		AudioSettings.outputSampleRate = outputRate; 
	} 
	void Start(){
		
		audiobuffer = new List<float>();
	}
	
	void Update () { 

	} 
	
	[RPC]
	private void ReceiveAudio(byte[] audioData, bool BeginReceive){//接收音频数据，然后复原成float
		if(audioData.Length<1){
			Debug.LogError("Received bad byte count from network.");
			return;
		}
		audiobuffer.InsertRange(audiobuffer.Count,ToFloatArray(audioData));//把原来的数据后插入float音频数据
		
		
		print("audiobuffer1: "+audiobuffer.Count+"----audio.isPlaying"+audio.isPlaying+	Time.time);
		
		// Each clip takes 500000 floats split over 2 channels: 250000 frames at 44100 Hz, about
		// 5.67 seconds.
		if(audio.isPlaying!=true&&audiobuffer.Count>=500000){
			//remove item from stack
			audioDatafloat=audiobuffer.GetRange(0,500000).ToArray();
			audiobuffer.RemoveRange(0,500000);
			
			//Create AudioClip and setData    
			audio.clip =AudioClip.Create("testSound", audioDatafloat.Length/2, 2, outputRate, false, false);
			
			audio.clip.SetData(audioDatafloat, 0);
			startPlaying=true;
			print("audiobuffer2: "+audiobuffer.Count+"cliptime:"+audio.clip.length+"---timestamp"+Time.time);
		}
		
		// startPlaying makes the coroutine start once per filled clip rather than on every packet.
		if(startPlaying==true){
			StartCoroutine(PlayAudio());
			startPlaying=false;
		}
	}
	
	IEnumerator PlayAudio(){
		audio.Play();
		yield return new WaitForSeconds(audio.clip.length);
		audio.Pause();
		print("###################"+audio.isPlaying);
	}
	
	
	public float[] ToFloatArray(byte[] array)//复原
	{  
		// Each float takes 4 bytes, so 8 received bytes give 2 floats copied bit for bit.
		float[]newarray=new float[array.Length/4];
		System.Buffer.BlockCopy(array,0,newarray,0,array.Length);
		return newarray;
	}  
	
}
