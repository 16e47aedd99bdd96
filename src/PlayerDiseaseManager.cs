/*
 * Runs timed diseases indexed 0 to 6: the start table sends an Apply message to the other player
 * components, and the matching stop runs m_DiseaseTimeEffect seconds later. Every stop also
 * restarts one shared immunity timer. Until OnStopImmun fires, an ended disease stays in
 * m_CollectedDiseases, so it cannot be caught again and is still passed on by touch. Index 6 swaps
 * avatar positions once and is never recorded or passed on.
 */
using UnityEngine;
using System.Collections;

public class PlayerDiseaseManager : MonoBehaviour
{
	private const int INVERS_AVATARS_DISEASE = 6;
	
	public AudioClip m_DiseaseTkSfx;
	public AudioClip m_DiseaseOutSfx;
	
	public float m_DiseaseTimeEffect = 10f;
	public float m_ImmunTimeEffect = 10f;
	
	private ArrayList m_CollectedDiseases = new ArrayList();
	
	private string[] m_StartDiseaseFunList = new string[]{
		"StartDiseaseNoBomb", "StartDiseaseInversKeys", "StartDiseaseSlowness",
		"StartDiseaseLittleFlame", "StartDiseaseTheRuns", "StartDiseaseQuickExplosion",
		"StartDiseaseInversAvatars"
	};
	private string[] m_StopDiseaseFunList = new string[]{
		"StopDiseaseNoBomb", "StopDiseaseInversKeys", "StopDiseaseSlowness",
		"StopDiseaseLittleFlame", "StopDiseaseTheRuns", "StopDiseaseQuickExplosion",
		"DoNothing"
	};
	
	private void OnTriggerEnter(Collider collider){
		// Two players touching: each passes its diseases on to the other.
		if (collider.gameObject.tag == "Player"){
			TransmitDisease(collider.gameObject);
		}
	}
	
	/**************************/
	/****** SERVER ************/
	/**************************/
	private void CollectDisease(object[] param){
		int iDiseaseType = (int)param[0];
		bool bTransmited = (bool)param[1];
		
		// Held diseases, including those in immunity, are ignored before any sound or effect.
		if (m_CollectedDiseases.Contains(iDiseaseType)){
			return;
		}
		
		OnDiseasePicked(iDiseaseType, bTransmited);
		SendMessage(m_StartDiseaseFunList[iDiseaseType]);
		
		if (iDiseaseType == INVERS_AVATARS_DISEASE){
			return;
		}
		
		m_CollectedDiseases.Add(iDiseaseType);
		// Cancelled first so only one stop call is pending per disease.
		CancelInvoke(m_StopDiseaseFunList[iDiseaseType]);
		Invoke(m_StopDiseaseFunList[iDiseaseType], m_DiseaseTimeEffect);
	}
	
	private void TransmitDisease(GameObject goPlayer){
		foreach (int iDiseaseType in m_CollectedDiseases){
			if (iDiseaseType == INVERS_AVATARS_DISEASE){
				continue;
			}
			goPlayer.SendMessage("CollectDisease", new object[]{iDiseaseType, true});
		}
	}
	
	private void OnStopImmun(){
		// Removes only diseases whose stop is no longer pending. With a 10 s immunity, diseases
		// ending at 10 s and at 12 s both clear at 22 s, since each stop restarts the one timer.
		foreach (int iDiseaseType in (ArrayList)m_CollectedDiseases.Clone()){
			if (iDiseaseType == INVERS_AVATARS_DISEASE){
				continue;
			}
			if (!IsInvoking(m_StopDiseaseFunList[iDiseaseType])){
				m_CollectedDiseases.Remove(iDiseaseType);
			}
		}
	}
	
	/// <summary>
	/// PlayerBombManagerScript has a method of the same name, so a SendMessage with this name also
	/// ends the runs chain there.
	/// </summary>
	private void CancelDiseaseTimer(){
		CancelInvoke("OnDiseaseOver");
		CancelInvoke("OnStopImmun");
		foreach (int iDiseaseType in m_CollectedDiseases){
			CancelInvoke(m_StopDiseaseFunList[iDiseaseType]);
		}
	}
	
	private void DoNothing(){}
	
	//###########START_DISEASES
	private void StartDiseaseNoBomb(){
		SendMessage("ApplyNoBomb", true);
	}
	
	private void StopDiseaseNoBomb(){
		SendMessage("ApplyNoBomb", false);
		
		CancelInvoke("OnStopImmun");
		Invoke("OnStopImmun", m_ImmunTimeEffect);
	}
	
	private void StartDiseaseInversKeys(){
		SendMessage("ApplyInversKeys", true);
	}
	
	private void StopDiseaseInversKeys(){
		SendMessage("ApplyInversKeys", false);
	
		CancelInvoke("OnStopImmun");
		Invoke("OnStopImmun", m_ImmunTimeEffect);
	}
	
	private void StartDiseaseSlowness(){
		SendMessage("ApplySlowness", true);
	}
	
	private void StopDiseaseSlowness(){
		SendMessage("ApplySlowness", false);
		
		CancelInvoke("OnStopImmun");
		Invoke("OnStopImmun", m_ImmunTimeEffect);
	}
	
	private void StartDiseaseLittleFlame()
	{
		SendMessage("ApplyLittleFlame", true);
	}
	
	private void StopDiseaseLittleFlame()
	{
		SendMessage("ApplyLittleFlame", false);
		
		CancelInvoke("OnStopImmun");
		Invoke("OnStopImmun", m_ImmunTimeEffect);
	}
	
	private void StartDiseaseQuickExplosion()
	{
		SendMessage("ApplyQuickExplose", true);
	}
	
	private void StopDiseaseQuickExplosion()
	{
		SendMessage("ApplyQuickExplose", false);
		
		CancelInvoke("OnStopImmun");
		Invoke("OnStopImmun", m_ImmunTimeEffect);
	}
	
	private void StartDiseaseTheRuns(){
		SendMessage("ApplyTheRuns", true);
	}
	
	private void StopDiseaseTheRuns(){
		SendMessage("ApplyTheRuns", false);
		
		CancelInvoke("OnStopImmun");
		Invoke("OnStopImmun", m_ImmunTimeEffect);
	}
	
	private void StartDiseaseInversAvatars(){
		MapManager.Instance.Invoke("InversAvatarPositions", 0.1f);
	}
	//###########END_DISEASES
	
	/**************************/
	/****** CLIENT ************/
	/**************************/
	private void OnDiseasePicked(int iDiseaseType, bool bTransmit){
		if (bTransmit){
			AudioSource.PlayClipAtPoint(m_DiseaseOutSfx, transform.position, audio.volume);
		}
		else {
			AudioSource.PlayClipAtPoint(m_DiseaseTkSfx, transform.position, audio.volume);
		}
		
		if (iDiseaseType == INVERS_AVATARS_DISEASE){
			return;
		}
		
		// Each new disease restarts the timer, so the magenta tint lasts m_DiseaseTimeEffect after
		// the latest one.
		SendMessage("SetSkinColor", Color.magenta);
		
		CancelInvoke("OnDiseaseOver");
		Invoke("OnDiseaseOver", m_DiseaseTimeEffect);
	}
	
	private void OnDiseaseOver(){
		SendMessage("SetSkinColor", Color.white);
	}
}
