/// <summary>
/// The diseases, in the order of PlayerDiseaseManager.m_StartDiseaseFunList; InversAvatars is 6
/// (PlayerDiseaseManager.INVERS_AVATARS_DISEASE).
/// </summary>
public enum DiseaseType
{
	NoBomb,
	InversKeys,
	Slowness,
	LittleFlame,
	TheRuns,
	QuickExplosion,
	InversAvatars
}
