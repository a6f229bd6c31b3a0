// Stand-in for the SmartFox client API: SmartFox, the connection to the game server stand-in (in process, no socket); events wait in a queue until ProcessEvents.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;

namespace Sfs2X
{
	public class SmartFox
	{
		#region Fields

		private readonly EventDispatcher dispatcher = new EventDispatcher();

		// What the server has sent and the client has not processed yet, in order.
		private readonly Queue<Action> incoming = new Queue<Action>();

		private bool sessionOpen;
		private bool isConnected;
		private bool udpInited;
		private User mySelf;
		private Room lastJoinedRoom;

		private bool lagMonitorEnabled;
		private int lagMonitorInterval;
		private int lagMonitorQueueSize;
		private float nextPingTime;
		private float pingSentTime = -1f;
		private readonly Queue<int> lagSamples = new Queue<int>();

		#endregion

		#region Properties

		public EventDispatcher Dispatcher
		{
			get { return dispatcher; }
		}

		public bool IsConnected
		{
			get { return isConnected; }
		}

		public bool UdpInited
		{
			get { return udpInited; }
		}

		public User MySelf
		{
			get { return mySelf; }
		}

		public Room LastJoinedRoom
		{
			get { return lastJoinedRoom; }
		}

		#endregion

		#region Connection

		/// <summary>
		/// The stub never reads cfg, while SmartFox connects to the host and port that cfg names.
		/// </summary>
		public void Connect(ConfigData cfg)
		{
			if (sessionOpen)
			{
				Debug.LogWarning("SmartFox: Connect: already connected");
				return;
			}

			sessionOpen = true;
			GameServer.Server.Instance.Connect(this);
		}

		/// <summary>
		/// Closes the connection at once; CONNECTION_LOST (reason "manual") comes with the next ProcessEvents.
		/// </summary>
		public void Disconnect()
		{
			if (!sessionOpen && !isConnected)
				return;

			if (sessionOpen)
			{
				GameServer.Server.Instance.Disconnect(this);
			}

			incoming.Clear();
			ResetSession();
			incoming.Enqueue(() => Dispatch(SFSEvent.CONNECTION_LOST, "reason", "manual"));
		}

		public void Send(IRequest request)
		{
			if (!sessionOpen)
			{
				Debug.LogWarning("SmartFox: Send: not connected, the request is not sent");
				return;
			}

			GameServer.Server.Instance.Receive(this, request);
		}

		public void InitUDP()
		{
			if (!sessionOpen)
			{
				Debug.LogWarning("SmartFox: InitUDP: not connected");
				return;
			}

			GameServer.Server.Instance.InitUDP(this);
		}

		public void EnableLagMonitor(bool enabled)
		{
			EnableLagMonitor(enabled, 4, 10);
		}

		/// <summary>
		/// Pings every interval seconds of game time; PING_PONG carries the average of the last
		/// queueSize round trips in milliseconds.
		/// </summary>
		public void EnableLagMonitor(bool enabled, int interval, int queueSize)
		{
			lagMonitorEnabled = enabled;
			lagMonitorInterval = interval;
			lagMonitorQueueSize = queueSize;
			nextPingTime = Time.time + interval;
			pingSentTime = -1f;
			lagSamples.Clear();
		}

		/// <summary>
		/// Lets the server run up to now, then delivers what had arrived before this call.
		/// </summary>
		public void ProcessEvents()
		{
			if (sessionOpen)
			{
				GameServer.Server.Instance.Update(this);
			}

			UpdateLagMonitor();

			int count = incoming.Count;
			for (int i = 0; i < count && incoming.Count > 0; i++)
			{
				Action message = incoming.Dequeue();
				message();
			}
		}

		#endregion

		#region Event listeners

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			dispatcher.AddEventListener(eventType, listener);
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener)
		{
			dispatcher.RemoveEventListener(eventType, listener);
		}

		public void RemoveAllEventListeners()
		{
			dispatcher.RemoveAll();
		}

		#endregion

		#region From the server

		internal void OnConnection()
		{
			incoming.Enqueue(() =>
			{
				isConnected = true;
				Dispatch(SFSEvent.CONNECTION, "success", true);
			});
		}

		/// <summary>
		/// The server closed the connection; what it sent before still comes first.
		/// </summary>
		internal void OnConnectionLost(string reason)
		{
			sessionOpen = false;
			incoming.Enqueue(() =>
			{
				ResetSession();
				Dispatch(SFSEvent.CONNECTION_LOST, "reason", reason);
			});
		}

		internal void OnLogin(User user, string zone)
		{
			incoming.Enqueue(() =>
			{
				mySelf = user;
				// Here the login data is always an empty object, while SmartFox passes the data
				// the server sent with the login.
				Dispatch(SFSEvent.LOGIN, "user", user, "zone", zone, "data", new SFSObject());
			});
		}

		internal void OnLoginError(string message, short code)
		{
			incoming.Enqueue(() => Dispatch(SFSEvent.LOGIN_ERROR, "errorMessage", message, "errorCode", code));
		}

		internal void OnLogout()
		{
			incoming.Enqueue(() =>
			{
				mySelf = null;
				lastJoinedRoom = null;
				Dispatch(SFSEvent.LOGOUT);
			});
		}

		internal void OnUdpInit(bool success)
		{
			incoming.Enqueue(() =>
			{
				udpInited = success;
				Dispatch(SFSEvent.UDP_INIT, "success", success);
			});
		}

		/// <summary>
		/// Here joining only sets LastJoinedRoom and dispatches no ROOM_JOIN event, which SmartFox
		/// does dispatch on a join.
		/// </summary>
		internal void OnRoomJoin(Room room)
		{
			incoming.Enqueue(() => lastJoinedRoom = room);
		}

		internal void OnExtensionResponse(string cmd, SFSObject data, Room room)
		{
			incoming.Enqueue(() => Dispatch(SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", data, "sourceRoom", room != null ? room.Id : -1));
		}

		internal void OnPublicMessage(Room room, User sender, string message, ISFSObject data)
		{
			incoming.Enqueue(() => Dispatch(SFSEvent.PUBLIC_MESSAGE, "room", room, "sender", sender, "message", message, "data", data));
		}

		/// <summary>
		/// Items entering and leaving the area of interest of the joined MMO room.
		/// </summary>
		internal void OnProximityListUpdate(int roomId, List<MMOItem> added, List<int> removedIds)
		{
			incoming.Enqueue(() =>
			{
				MMORoom room = lastJoinedRoom as MMORoom;
				if (room == null || room.Id != roomId)
					return;

				List<IMMOItem> addedItems = new List<IMMOItem>();
				foreach (MMOItem item in added)
				{
					room.AddMMOItem(item);
					addedItems.Add(item);
				}

				List<IMMOItem> removedItems = new List<IMMOItem>();
				foreach (int id in removedIds)
				{
					IMMOItem item = room.GetMMOItem(id);
					if (item != null)
					{
						room.RemoveMMOItem(id);
						removedItems.Add(item);
					}
				}

				// In this stub no users ever enter or leave the area of interest, so both user
				// lists are always empty, while SmartFox reports those users here.
				Dispatch(SFSEvent.PROXIMITY_LIST_UPDATE, "room", room, "addedItems", addedItems, "removedItems", removedItems, "addedUsers", new List<User>(), "removedUsers", new List<User>());
			});
		}

		internal void OnMMOItemVariablesUpdate(int roomId, int itemId, List<IMMOItemVariable> variables)
		{
			incoming.Enqueue(() =>
			{
				MMORoom room = lastJoinedRoom as MMORoom;
				if (room == null || room.Id != roomId)
					return;

				IMMOItem item = room.GetMMOItem(itemId);
				if (item == null)
					return;

				List<string> changedVars = new List<string>();
				foreach (IMMOItemVariable variable in variables)
				{
					item.SetVariable(variable);
					changedVars.Add(variable.Name);
				}

				Dispatch(SFSEvent.MMOITEM_VARIABLES_UPDATE, "room", room, "mmoItem", item, "changedVars", changedVars);
			});
		}

		#endregion

		#region Private methods

		private void ResetSession()
		{
			sessionOpen = false;
			isConnected = false;
			udpInited = false;
			mySelf = null;
			lastJoinedRoom = null;
			lagMonitorEnabled = false;
		}

		/// <summary>
		/// The lag measured here is the game time from the ProcessEvents call that sends a ping to
		/// the next one, not a network round trip as in SmartFox.
		/// </summary>
		private void UpdateLagMonitor()
		{
			if (!lagMonitorEnabled || !isConnected)
				return;

			float now = Time.time;
			if (pingSentTime >= 0f)
			{
				// The answer to the last ping is read now: one round trip through the queue.
				lagSamples.Enqueue(Mathf.RoundToInt((now - pingSentTime) * 1000f));
				pingSentTime = -1f;
				while (lagSamples.Count > Math.Max(1, lagMonitorQueueSize))
				{
					lagSamples.Dequeue();
				}

				int sum = 0;
				foreach (int sample in lagSamples)
				{
					sum += sample;
				}
				int lagValue = sum / lagSamples.Count;
				incoming.Enqueue(() => Dispatch(SFSEvent.PING_PONG, "lagValue", lagValue));
			}
			else if (now >= nextPingTime)
			{
				pingSentTime = now;
				nextPingTime = now + lagMonitorInterval;
			}
		}

		private void Dispatch(string type, params object[] keysAndValues)
		{
			Hashtable args = new Hashtable();
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
			{
				args[keysAndValues[i]] = keysAndValues[i + 1];
			}
			dispatcher.DispatchEvent(new SFSEvent(type, args));
		}

		#endregion
	}
}
