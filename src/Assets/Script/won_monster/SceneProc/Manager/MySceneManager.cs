/*
 * Registers scenes by integer id and creates them on demand. RegisterBaseScene must run before
 * ChangeScene, and it records the Fight id with its file name and the FightScene type. ChangeScene
 * builds a fresh BaseScene by reflection, attaches its SceneInfo, stores it as the loaded scene
 * for that id and calls Load. Any scene stored earlier for that id is replaced, and GetScene
 * returns the stored instance.
 */
using System;
using System.Collections.Generic;

public class SceneInfo{

	public SceneInfo(string fileName, Type sceneType, object parameter){
		FileName = fileName;
		SceneType = sceneType;
		Parameter = parameter;
	}

	public string FileName{
		get;
		set;
	}

	public Type SceneType{
		get;
		set;
	}

	public object Parameter{
		get;
		set;
	}
}

public class MySceneManager : Singleton<MySceneManager>{

	private Dictionary<int, SceneInfo> dictSceneInfo = new Dictionary<int, SceneInfo>();
	private Dictionary<int, BaseScene> dictLoadedScenes = new Dictionary<int, BaseScene>();

	public MySceneManager(){
	}

	private SceneInfo GetSceneInfo(int sceneId){
		if(dictSceneInfo.ContainsKey(sceneId)){
			return dictSceneInfo[sceneId];
		}
		return null;
	}

	public string GetSceneFileName(int sceneId){	
		if(dictSceneInfo.ContainsKey(sceneId)){
			return dictSceneInfo[sceneId].FileName;
		}
		return null;
	}
	
	private BaseScene GetBaseScene(int sceneId){
		SceneInfo si = GetSceneInfo(sceneId);		
		if(si == null || si.SceneType == null){
			return null;
		}

		// Needs a public parameterless constructor on SceneType; if the type is not a BaseScene,
		// the as cast yields null.
		BaseScene baseScene = Activator.CreateInstance(si.SceneType) as BaseScene;
		baseScene.SceneInfo = si;
		return baseScene;
	}

	public void RegisterBaseScene()
	{
		RegisterScene((int)SceneTypes.SceneEnum.Fight, "Fight", typeof(FightScene), null);
	}
	
	/// <summary>
	/// The first registration for an id wins, and later calls with the same id are ignored.
	/// </summary>
	private void RegisterScene(int sceneId, string fileName, Type sceneType, object parameter){
		if(!dictSceneInfo.ContainsKey(sceneId))
		{
			SceneInfo sceneInfo = new SceneInfo(fileName, sceneType, parameter);
			dictSceneInfo.Add(sceneId, sceneInfo);
		}
	}

	public void ChangeScene(int sceneId){
		// GetBaseScene returns null for an unregistered id, so the id must be registered before it
		// is passed here.
		BaseScene newScene = GetBaseScene(sceneId);		
		
		dictLoadedScenes[sceneId] = newScene;
		
		newScene.Load();
	}

	public BaseScene GetScene(int sceneId){
		if(dictLoadedScenes.ContainsKey(sceneId)){
			return dictLoadedScenes[sceneId];
		}
		return null;
	}
}
