/*
 * Wraps EZReplayManager for recording, playback, and saving or loading files; stopRecording also
 * switches the mode to 0 after stopping.
 */
using UnityEngine;

public class RecorderControl : MonoBehaviour  {

	void stopRecording(){
		
		EZReplayManager.stop();	
		EZReplayManager.switchModeTo(0);
		
	}
	
	void playRecording(bool loop){
		
		EZReplayManager.play(0, true, false, false);
		
	}
	
	void saveRecording(string filename){
		
		EZReplayManager.saveToFile(filename);
		
	}
	
	void loadRecording(string filename){
		
		EZReplayManager.loadFromFile(filename);		
		
	}
	void startRecording(){
		
		EZReplayManager.record();
		
	}
}
