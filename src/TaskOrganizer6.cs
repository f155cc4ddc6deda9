/*
 * Starts a level and saves or restores its object layout in a binary file in the persistent data
 * folder. Awake reads the scene's stored task index: 0 or 99 resets it, sizes the save arrays to
 * the inspector lists, writes a fresh file and opens the start menu; any other value loads the
 * file or, when the stored objects-addition version is older, first extends the saved arrays to
 * the current list lengths. Save records pose, parent index and active state by array slot, and
 * Load applies them back in the same order.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class TaskOrganizer6 : MonoBehaviour
{
	#region General Variables

	public GameObject LevelStartMenu;
	public LevelStartMenu6 LevelStartMenuScript;

	public GameObject[] AllTasks; //The upper tasks
	private string LevelName; //Name of the level
	private int taskID = 0; //taskID that gets passed on to the overall game manager.

	#endregion

	#region Scripts

	public SettingsMenu6 SettingsMenuScript;

	private DayNightController6 DayNightControllerScript;

	#endregion

	#region SaveLoad

	[Header("SaveLoad Items")]
	public Transform[] NormalObjects;
	public Transform[] NormalObjectsParents;
	public GameObject[] EnabDisabObjects;
	/// <summary>
	/// Cached lengths of the two inspector arrays; the save arrays are built to these sizes.
	/// </summary>
	private int NormalObjectsLength = 0;
	private int EnabDisabObjectsLength;

	private string FileName;
	/// <summary>
	/// The ObjectsAddVer key is shared by every scene, so raising this runs AddNewObjects once on
	/// the next resumed start, whichever level that is.
	/// </summary>
	private int ObjectsAdditionVersion = 1;

	[HideInInspector]public DataSaveLoad data;

	[HideInInspector]public BinaryFormatter BF;
	[Serializable] //We need to add this to the class so that unity can serialize this class.
	public class DataSaveLoad
	{
		//This is where you put your datafields
		public float[] rotx;
		public float[] roty;
		public float[] rotz;
		public float[] posx;
		public float[] posy;
		public float[] posz;
		/// <summary>
		/// Index into NormalObjectsParents for each object, or 99 when it has no parent.
		/// </summary>
		public int[] gotparentsequence;
		/// <summary>
		/// 1 for active and 0 for inactive, one entry per EnabDisabObjects slot.
		/// </summary>
		public int[] EnabDisabObjectsStatus;
	}

	#endregion

	void Start()
	{
		#region Normal
		#endregion
	}

	void Awake()//Desktop start is in awake because of sdkmanager
	{
		#region General Variables

		DayNightControllerScript = gameObject.GetComponent<DayNightController6>();
		SettingsMenuScript.DayNightControllerScript = DayNightControllerScript;

		// Records this scene's build index as the last level played.
		PlayerPrefs.SetInt("SavedLevel", SceneManager.GetActiveScene().buildIndex);

		LevelName = SceneManager.GetActiveScene().name; //Name of the level
		taskID = PlayerPrefs.GetInt(LevelName, 0);

		#endregion

		#region SaveLoad

		FileName = "/" + LevelName + ".dat";
		BF = new BinaryFormatter(); //This is the main thing that saves as it is the one that serialises
		data = new DataSaveLoad(); //Basically create a new instance of it to use to assign to DataSaveLoad

		NormalObjectsLength = NormalObjects.Length;
		EnabDisabObjectsLength = EnabDisabObjects.Length;

		if (taskID == 0 || taskID == 99)
		{
			PlayerPrefs.SetInt(LevelName, 0);
			// Must run before any Save, because it creates the arrays Save writes into.
			OneTimeSettingOnly();
			taskID = 0;
			LevelStartMenu.SetActive(true);
			LevelStartMenuScript.TaskToOpen = AllTasks [taskID];
		}
		else if (taskID != 0 || taskID != 99)
		{
			if (PlayerPrefs.GetInt("ObjectsAddVer", 0) < ObjectsAdditionVersion)
			{
				AddNewObjects();
			}
			else
			{
				Load();
			}
		}
		#endregion

		// A stored 1, the default, gives hard shadows and 0 none; other values leave the quality
		// setting as it was.
		var ShadowSetting = PlayerPrefs.GetInt("ShadowSettings", 1);
		if (ShadowSetting == 0)
		{
			QualitySettings.shadows = ShadowQuality.Disable;
		}
		else if(ShadowSetting == 1)
		{
			QualitySettings.shadows = ShadowQuality.HardOnly;
		}

		// The setting is an int, so volume is either muted or full, defaulting to full.
		AudioListener.volume = PlayerPrefs.GetInt("VolumeSettings", 1);
	}

	#region SaveLoad Code

	public void Save()
	{
		for (int i = 0; i < NormalObjectsLength; i++)
		{
			if (NormalObjects[i].parent)
			{
				for(int j = 0; j < NormalObjectsParents.Length; j++)
				{
					// A parent not found in NormalObjectsParents leaves the slot's previous value;
					// when several entries match, the last index wins.
					if (NormalObjects[i].parent == NormalObjectsParents[j])
					{
						data.gotparentsequence[i] = j;
					}
				}
			}
			else if (!NormalObjects[i].parent)
			{
				data.gotparentsequence[i] = 99;
			}
			// Load sets this world pose before reparenting, and assigning Transform.parent keeps
			// world position, so the pose survives.
			data.posx[i] = NormalObjects [i].position.x;
			data.posy[i] = NormalObjects [i].position.y;
			data.posz[i] = NormalObjects [i].position.z;
			data.rotx[i] = NormalObjects [i].eulerAngles.x;
			data.roty[i] = NormalObjects [i].eulerAngles.y;
			data.rotz[i] = NormalObjects [i].eulerAngles.z;
		}
		for (int j = 0; j < EnabDisabObjectsLength; j++)
		{
			if (EnabDisabObjects[j].activeSelf)
			{
				data.EnabDisabObjectsStatus [j] = 1;
			}
			else if (!EnabDisabObjects[j].activeSelf)
			{
				data.EnabDisabObjectsStatus [j] = 0;
			}
		} 

		// The first save creates the file; later saves open the existing one for writing.
		if (!File.Exists(Application.persistentDataPath + FileName)) 
		{
			FileStream file = File.Create (Application.persistentDataPath + FileName);

			BF.Serialize (file, data);
			file.Close ();
		} 
		else if (File.Exists(Application.persistentDataPath + FileName)) 
		{
			FileStream file = File.OpenWrite (Application.persistentDataPath + FileName);

			BF.Serialize (file, data);
			file.Close ();
		}
		// Time settings are saved alongside only when TimeSettings is 2, its default.
		if (PlayerPrefs.GetInt("TimeSettings", 2) == 2){DayNightControllerScript.SaveAllTimeSettings();}
	}
	public void Load()
	{
		if(File.Exists(Application.persistentDataPath + FileName))
		{
			FileStream file = File.Open (Application.persistentDataPath + FileName, FileMode.Open);
			// Replaces the whole data object, so its arrays take the lengths stored in the file.
			data = (DataSaveLoad)BF.Deserialize (file);
			file.Close ();

			for (int i = 0; i < NormalObjectsLength; i++)
			{
				NormalObjects[i].position = new Vector3(data.posx[i], data.posy[i], data.posz[i]);
				NormalObjects[i].eulerAngles = new Vector3(data.rotx[i], data.roty[i], data.rotz[i]);
				// A 99 leaves the object under whatever parent it has in the scene.
				if(data.gotparentsequence[i] != 99)
				{
					NormalObjects[i].parent = NormalObjectsParents[data.gotparentsequence[i]];
				}
			} 
			for (int i = 0; i < EnabDisabObjectsLength; i++)
			{
				if (data.EnabDisabObjectsStatus [i] == 0)
				{
					EnabDisabObjects[i].SetActive(false);
				}
				else if (data.EnabDisabObjectsStatus [i] == 1)
				{
					EnabDisabObjects[i].SetActive(true);
				} 
			}
		}
		// Runs even when no file exists, activating the task at the stored index.
		AllTasks[taskID].SetActive(true);
	}
	private void OneTimeSettingOnly()
	{
		data.rotx = new float[NormalObjectsLength];
		data.roty = new float[NormalObjectsLength];
		data.rotz = new float[NormalObjectsLength];
		data.posx = new float[NormalObjectsLength];
		data.posy = new float[NormalObjectsLength];
		data.posz = new float[NormalObjectsLength];
		data.gotparentsequence = new int[NormalObjectsLength];
		data.EnabDisabObjectsStatus = new int[EnabDisabObjectsLength];
		Save();
	}
	/// <summary>
	/// Copies each saved array to a temporary, reallocates it at the current list length, copies
	/// old values back to the same slots and fills only the new tail from the scene, so objects
	/// must be appended to the inspector lists, not inserted, for old slots to keep matching.
	/// </summary>
	private void AddNewObjects()
	{
		Debug.Log("adding new objects");
		// Stored first, so this step runs only once per version.
		PlayerPrefs.SetInt("ObjectsAddVer", ObjectsAdditionVersion);

		if(File.Exists(Application.persistentDataPath + FileName))
		{
			FileStream file = File.Open (Application.persistentDataPath + FileName, FileMode.Open);
			data = (DataSaveLoad)BF.Deserialize (file);
			file.Close ();
		} 

		int sourcelength = data.rotx.Length;
		int sourcelengthEnabDisabObjects = data.EnabDisabObjectsStatus.Length;

		float[] rotx = new float[sourcelength];
		float[] roty = new float[sourcelength];
		float[] rotz = new float[sourcelength];
		float[] posx = new float[sourcelength];
		float[] posy = new float[sourcelength];
		float[] posz = new float[sourcelength];
		int[] gotparentsequence = new int[sourcelength];
		int[] EnabDisabObjectsStatus = new int[sourcelengthEnabDisabObjects];

		for (int i = 0; i < sourcelength; i++)
		{
			rotx [i] = data.rotx [i];
			roty [i] = data.roty [i];
			rotz [i] = data.rotz [i];
			posx [i] = data.posx [i];
			posy [i] = data.posy [i];
			posz [i] = data.posz [i];
			gotparentsequence[i] = data.gotparentsequence [i];
		}
		for (int j = 0; j < sourcelengthEnabDisabObjects; j++)
		{
			EnabDisabObjectsStatus [j] = data.EnabDisabObjectsStatus [j];
		}

		data.rotx = new float[NormalObjectsLength];
		data.roty = new float[NormalObjectsLength];
		data.rotz = new float[NormalObjectsLength];
		data.posx = new float[NormalObjectsLength];
		data.posy = new float[NormalObjectsLength];
		data.posz = new float[NormalObjectsLength];
		data.gotparentsequence = new int[NormalObjectsLength];
		data.EnabDisabObjectsStatus = new int[EnabDisabObjectsLength];

		for (int i = 0; i < sourcelength; i++)
		{
			data.rotx [i] = rotx [i];
			data.roty [i] = roty [i];
			data.rotz [i] = rotz [i];
			data.posx [i] = posx [i];
			data.posy [i] = posy [i];
			data.posz [i] = posz [i];
			data.gotparentsequence [i] = gotparentsequence [i];
		}
		for (int j = 0; j < sourcelengthEnabDisabObjects; j++)
		{
			data.EnabDisabObjectsStatus [j] = EnabDisabObjectsStatus [j];
		}

		// Example: a file saved with 5 objects and a list of 7 keeps slots 0 to 4 and records
		// slots 5 and 6 from their current transforms.
		for (int i = sourcelength; i < NormalObjectsLength; i++)
		{
			if (NormalObjects[i].parent)
			{
				for(int j = 0; j < NormalObjectsParents.Length; j++)
				{
					if (NormalObjects[i].parent == NormalObjectsParents[j])
					{
						data.gotparentsequence[i] = j;
					}
				}
			}
			else if (!NormalObjects[i].parent)
			{
				data.gotparentsequence[i] = 99;
			}
			data.posx[i] = NormalObjects [i].position.x;
			data.posy[i] = NormalObjects [i].position.y;
			data.posz[i] = NormalObjects [i].position.z;
			data.rotx[i] = NormalObjects [i].eulerAngles.x;
			data.roty[i] = NormalObjects [i].eulerAngles.y;
			data.rotz[i] = NormalObjects [i].eulerAngles.z;
		}
		for (int j = sourcelengthEnabDisabObjects; j < EnabDisabObjectsLength; j++)
		{
			if (EnabDisabObjects[j].activeSelf)
			{
				data.EnabDisabObjectsStatus [j] = 1;
			}
			else if (!EnabDisabObjects[j].activeSelf)
			{
				data.EnabDisabObjectsStatus [j] = 0;
			}
		} 

		// Written back only when the file already existed; Load then applies the merged data.
		if(File.Exists(Application.persistentDataPath + FileName))
		{
			FileStream file = File.OpenWrite (Application.persistentDataPath + FileName);

			BF.Serialize (file, data);
			file.Close ();
		} 

		Load();
	}
	#endregion
}
