/*
 * Serializable record pairing an ObjectiveMode with a list of Episode1AverageLevelData entries;
 * the two-argument constructor creates that list and adds one entry to it.
 */
using System ;
using System.Collections.Generic ;

[System.Serializable]
public class AverageLevelDataByObjective
{
	public ObjectiveMode objectiveMode;
	[UnityEngine.SerializeField]
	public List<Episode1AverageLevelData> lstAvgLevelRetry;
	public AverageLevelDataByObjective ()
	{
	}

	public AverageLevelDataByObjective (ObjectiveMode _objectiveMode , Episode1AverageLevelData _avgLevelRetry)
	{
		this. objectiveMode = _objectiveMode ;
		if (lstAvgLevelRetry == null)
			lstAvgLevelRetry = new List<Episode1AverageLevelData> ();
		lstAvgLevelRetry.Add (_avgLevelRetry);
	}
}
