/*
 * Shows the category selection screen. It loads each category's locked or unlocked state from
 * catagory.dat, or, when that file is absent, takes the inspector list, optionally merged with the
 * server unlock string, and saves it. It then sorts the list and creates one button per category.
 * A custom binder limits the types the deserializer may resolve, and a static reader turns the
 * saved list into a string of unlocked order values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.Collections.Generic;

public class CategoryContorller : BaseController
{
	public static CategoryContorller instance;
	public RectTransform scrollContent;
	public ScrollRect scrollRect;

	public GameObject categoryButton;
	public List<CategoryData> catagoryList;

	/// <summary>
	/// Calls base.Awake() first, then exposes this screen through the static instance.
	/// </summary>
	void Awake() {
		base.Awake(); 
		instance = this;

	}

	protected override void Start()
	{//Đọc file list catagory Unlock ↔ Lock từ file catagory.dat  
		base.Start();
		// A saved file wins outright, so the server string is only applied on the first run before
		// catagory.dat exists.
		var loadedData = loadData();
		if (loadedData != null)
		{
			catagoryList = loadedData;
		}else 
			if(!string.IsNullOrEmpty(CUtils.GetServerUnlock())){//Cap nhap true neu co gia tri tu sever
				catagoryList = PlayerUtil.GetCatagoryList(catagoryList,CUtils.GetServerUnlock());
				saveData();
			}else {
				saveData();
			}
		NetWorkHallManager.Instance.SaveUserInfo();
		// Sorting happens after saving, so the file keeps the unsorted order.
		catagoryList.Sort (new Comparator ());
		foreach (CategoryData data in catagoryList)//Load giao dien CategoryList
		{
			GameObject go = GameObject.Instantiate(categoryButton);
			go.transform.SetParent(scrollContent);
			go.transform.localScale = Vector3.one;
			go.transform.SetLocalZ (0);

			go.transform.Find("Name").GetComponent<Text>().text = data.name;
			// Unlocked entries get the normal icon and a white name; locked ones get lockedIcon
			// and keep the prefab's text colour.
			if (data.unLock)
			{
				go.transform.Find("Icon").GetComponent<Image>().sprite = CUtils.GetSprite(data.icon);
				go.transform.Find("Name").GetComponent<Text>().color = new Color(1, 1, 1, 1);
				go.transform.Find("Lock").gameObject.SetActive(false);   
				go.transform.Find("UnLock").gameObject.SetActive(true);
			}
			else
			{
				go.transform.Find("Icon").GetComponent<Image>().sprite = CUtils.GetSprite(data.lockedIcon);
				go.transform.Find("Lock").gameObject.SetActive(true);
				go.transform.Find("UnLock").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns null when no file exists; a type rejected by the binder throws
	/// SerializationException out of this method.
	/// </summary>
	public static List<CategoryData> loadData()//Đọc file list catagory Unlock ↔ Lock từ file catagory.dat  
	{   
		if (File.Exists(Application.persistentDataPath + "/catagory.dat"))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new CategoryBinder();
			using FileStream file = File.Open(Application.persistentDataPath + "/catagory.dat", FileMode.Open);
			List<CategoryData> saveableList = bf.Deserialize(file) as List<CategoryData> ;
			file.Close();
			return saveableList;
		}

		return null;
	}

	//Lưu list catagory Unlock ↔ Lock vào file catagory.dat  
	public  void saveData()//Đè File catagory.dat  
	{
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + "/catagory.dat");

		bf.Serialize(file, catagoryList);
		file.Close();
	}

	/// <summary>
	/// Escape returns to scene 0, but only when no dialog is open and no scene load is already
	/// running.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!DialogController.instance.IsDialogShowing())
			{
				if (!CUtils.isSceneLoading)
				{
					CUtils.LoadScene (0,true);
				}
			}
		}
	}

	/// <summary>
	/// Without a saved file this returns the default "1,2,3,4".
	/// </summary>
	public static string LoadUnlockCategoryString() {
		string catagoryUnlocks = "1,2,3,4";
		if (File.Exists(Application.persistentDataPath + "/catagory.dat"))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new CategoryBinder();
			using FileStream file = File.Open(Application.persistentDataPath + "/catagory.dat", FileMode.Open);
			List<CategoryData> saveableList = bf.Deserialize(file) as List<CategoryData> ;

			file.Close();

			// Each unlocked entry adds a leading comma, e.g. orders 1 and 3 give ",1,3", trimmed
			// below to "1,3"; if none are unlocked the result is "".
			catagoryUnlocks = "";
			foreach(CategoryData data in saveableList) {
				if(data.unLock) {
					catagoryUnlocks = catagoryUnlocks + "," + data.order;	
				}
			}

			if(!string.IsNullOrEmpty(catagoryUnlocks))
				catagoryUnlocks = catagoryUnlocks.Substring(1);
		} 
		return catagoryUnlocks;
	}

	/// <summary>
	/// Resolves each type name from the file, falling back to CategoryData's assembly when the
	/// qualified lookup fails, and rejects anything IsAllowed refuses.
	/// </summary>
	class CategoryBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName) {
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null)
				type = typeof(CategoryData).Assembly.GetType(typeName);
			if (type == null || !IsAllowed(type))
				throw new SerializationException("Unexpected type in catagory.dat: " + typeName);
			return type;
		}

		/// <summary>
		/// Accepts arrays and List&lt;T&gt; only if their element type passes, types from
		/// CategoryData's assembly, primitives, enums, string, decimal and DateTime; delegates and
		/// all other types are refused.
		/// </summary>
		static bool IsAllowed(Type type) {
			if (type.IsArray)
				return IsAllowed(type.GetElementType());
			if (typeof(Delegate).IsAssignableFrom(type))
				return false;
			if (type.Assembly == typeof(CategoryData).Assembly)
				return true;
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
				return true;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsAllowed(type.GetGenericArguments()[0]);
			return false;
		}
	}

	/// <summary>
	/// Orders nulls first, then unlocked before locked, then by ascending order within each group;
	/// e.g. an unlocked order 5 sorts before a locked order 1.
	/// </summary>
	public class Comparator : IComparer<CategoryData> {
		public int Compare(CategoryData x, CategoryData y) {
			if (x == null && y == null)
				return 0;
			if (x == null)
				return -1;
			if (y == null)
				return 1;
			if (x.unLock && !y.unLock)
				return -1;
			if (!x.unLock && y.unLock)
				return 1;
			if ((x.unLock && y.unLock) || (!x.unLock && !y.unLock)) {
				if (x.order > y.order)
					return 1;
				if (x.order < y.order)
					return -1;
				return 0;
			}
			return 0;
		}
	}
}
