/*
 * Turns the server-info JSON into read-only values: version and update details, the open flag and
 * close message, the resource location, an announcement and a list of IpInfo endpoints. Parsing
 * runs once in the constructor. Each top-level key is optional and keeps its default, an empty
 * string or false, when absent. After the list is filled, one endpoint is picked at random and
 * exposed as Server, so two instances built from the same JSON may pick different endpoints.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class IpInfo
{
	public int id;
	public string name;
	public string ip;
	public int port;

	public IpInfo(int _id, string _name, string _ip, int _port)
	{
		id = _id;
		name = _name;
		ip = _ip;
		port = _port;
	}
}

public class ServerInfoData
{
	private JsonData serverInfoData;

	private string version = string.Empty;
	private string updateMsg = string.Empty;
	private string updateUrl = string.Empty;
	private bool isOpen;
	private string closeMsg = string.Empty;
	private string resourceUrl = string.Empty;
	private bool isLocalResource;
	private List<IpInfo> serverList = new List<IpInfo>();
	private string announce = string.Empty;

	private IpInfo server;
	
	public ServerInfoData(JsonData jd)
	{
		serverInfoData = jd;
		parse();
	}

	public string Version
	{
		get
		{
			return version;
		}
	}

	public string UpdateMsg
	{
		get
		{
			return updateMsg;
		}
	}

	public string UpdateUrl
	{
		get
		{
			return updateUrl;
		}
	}

	public bool IsOpen
	{
		get
		{
			return isOpen;
		}
	}

	public string CloseMsg
	{
		get
		{
			return closeMsg;
		}
	}

	public string ResourceUrl
	{
		get
		{
			return resourceUrl;
		}
	}

	public bool IsLocalResource
	{
		get
		{
			return isLocalResource;
		}
	}

	public List<IpInfo> ServerList
	{
		get
		{
			return serverList;
		}
	}

	public IpInfo Server
	{
		get 
		{
			return server;
		}
	}

	/// <summary>
	/// UnityEngine.Random.Range with int arguments excludes the upper bound, so with 3 entries the
	/// index is 0, 1 or 2.
	/// </summary>
	private IpInfo GetRandomIpInfo()
	{
		if(serverList.Count == 0)
		{
			return null;
		}
		int index = UnityEngine.Random.Range(0, serverList.Count);
		return serverList[index];
	}

	private void parse()
	{
		if(serverInfoData.Keys.Contains("version"))
		{
			version = serverInfoData["version"].ToString();
		}
		if (serverInfoData.Keys.Contains("update_msg"))
		{
			updateMsg = serverInfoData["update_msg"].ToString();
		}
		if (serverInfoData.Keys.Contains("update_url"))
		{
			updateUrl = serverInfoData["update_url"].ToString();
		}
		if (serverInfoData.Keys.Contains("is_open"))
		{
			// Only the text "1" counts as open; "0", a JSON true (which prints as "True") or a
			// missing key all leave it false.
			isOpen = serverInfoData["is_open"].ToString() == "1";
		}
		if (serverInfoData.Keys.Contains("close_msg"))
		{
			closeMsg = serverInfoData["close_msg"].ToString();
		}
		if (serverInfoData.Keys.Contains("resource_url"))
		{
			resourceUrl = serverInfoData["resource_url"].ToString();
		}
		if (serverInfoData.Keys.Contains("is_local_resource"))
		{
			isLocalResource = serverInfoData["is_local_resource"].ToString() == "1";
		}
		if (serverInfoData.Keys.Contains("announce"))
		{
			announce = serverInfoData["announce"].ToString();
		}
		if(serverInfoData.Keys.Contains("server_list"))
		{
			JsonData jdServerList = serverInfoData["server_list"];
			JsonData jdServer = null;
			for(int i = 0; i < jdServerList.Count; i++)
			{
				jdServer = jdServerList[i];
				// Each entry is read through its id, name, ip and port keys; a non-numeric id or
				// port makes int.Parse throw, and the exception escapes the constructor.
				IpInfo ipInfo = new IpInfo(int.Parse(jdServer["id"].ToString()), jdServer["name"].ToString(), jdServer["ip"].ToString(), int.Parse(jdServer["port"].ToString()));
				serverList.Add(ipInfo);
			}
		}

		// Runs after the list is complete; Server stays null when server_list is absent or empty.
		server = GetRandomIpInfo();
	}
}
