/*
 * Keeps one SignalR connection to the server's "PlayerHub". The connection is built on the first
 * Connect call and reopened on later calls. Outgoing hub calls send stat, currency and cheat
 * requests. Their result callbacks deserialize a Result<Player> and pass it to a shared
 * SignalRCallbacks object, which updates the profile. Server-pushed methods go the same way or to
 * MailBoxApi. Every connection event reports the connection to
 * SignalRCallbacks.SignalRConnectionState, and some events also set the static IsConnected flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellaria.Serialization;
using BestHTTP.SignalR;
using RaceCentral.Azure.Models;
using BestHTTP.SignalR.Hubs;
using System.Security.Authentication;
using BestHTTP.SignalR.Messages;
using UnityEngine;
using BestHTTP;
using System.Diagnostics;
using static RaceCentral.Azure.RaceCentralClient;
using BestHTTP.SignalR.Authentication;

namespace Bellaria.Azure
{
	public class SignalR : MonoBehaviour
	{
		private static SignalR _instance = null;
		private Uri uri;
		Connection connection;
		private static OnPrepareRequestDelegate requestPreparator;

		/// <summary>
		/// Caches the first SignalR component found in the scene; if none exists the lookup returns
		/// null and is retried on the next access.
		/// </summary>
		public static SignalR Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = UnityEngine.Object.FindObjectOfType<SignalR>();
				}
				return SignalR._instance;
			}
		}

		/// <summary>
		/// Static, so every SignalR component shares the same callback target.
		/// </summary>
		static SignalRCallbacks signalRHook = new SignalRCallbacks();

		/// <summary>
		/// Static: shared by all instances. Set true on Connected or Reconnected, false on Closed
		/// or Error, and left unchanged by other events.
		/// </summary>
		public static bool IsConnected { get; private set; }
		static List<object> requests = new List<object>();
		public void Connect(string serverAddress)
		{
			// Handlers and hub methods are registered only when the connection is first created,
			// so repeated Connect calls do not add duplicate subscriptions.
			if (connection == null)
			{
				UnityEngine.Debug.Log("Creating signalr...");
				uri = new Uri(serverAddress + "/signalr");
				var hub = new Hub("PlayerHub");
				connection = new Connection(uri, hub);
				connection.AuthenticationProvider = new BellariaAuthenticator();
				connection.OnClosed += Connection_OnClosed;
				connection.OnConnected += Connection_OnConnected;
				connection.OnError += Connection_OnError;
				connection.OnNonHubMessage += Connection_OnNonHubMessage;
				connection.OnReconnected += Connection_OnReconnected;
				connection.OnReconnecting += Connection_OnReconnecting;
				connection.OnStateChanged += Connection_OnStateChanged;
				// Every HTTP request the connection issues, including negotiate and poll requests,
				// gets a 30-second timeout.
				connection.RequestPreparator = delegate (Connection connection, HTTPRequest request, RequestTypes type)
				{
					request.Timeout = TimeSpan.FromSeconds(30);
				};

				// The string names must match the hub method names the server invokes. They are
				// registered before Open so that calls arriving right after connecting are
				// handled.
				connection["PlayerHub"].On("helloWorld", HelloWorld);
				connection["PlayerHub"].On("updatePlayer", UpdatePlayer);
				connection["PlayerHub"].On("updateCups", UpdateCups);
				connection["PlayerHub"].On("cupEnded", CupEnded);
				connection["PlayerHub"].On("messageReceived", MessageReceived);

			}

			// A second Connect call reuses the existing connection and only reopens it when it is
			// neither Connected nor Connecting, for example after Disconnect.
			if (connection.State != ConnectionStates.Connected && connection.State != ConnectionStates.Connecting)
			{
				connection.Open();
			}
		}

		public void ResetStats()
		{

			// The hub calls here and below use the connection created in Connect, so Connect must
			// run first. The reply arrives later on ResetStatsCallback.
			connection["PlayerHub"].Call("ResetStats", ResetStatsCallback);
		}

		public void UseCoinsAndTickets(int coinAmount, int ticketAmount)
		{ 
			// Arguments are sent positionally, coins then tickets, and must match the server
			// method's parameter order.
			connection["PlayerHub"].Call("UseCurrency", UseCurrencyCallback, coinAmount, ticketAmount);
		}

		public void ReclaimCurrency(int coins, int tickets, CurrencyEarnedType paidType)
		{
			connection["PlayerHub"].Call("ReclaimCurrency", ReclaimCurrencyCallback, coins, tickets, paidType);
		}

		public void CheatCurrency(int coins, int tickets)
		{
			// Both cheat calls share UpdatePlayerCallback, which only updates the profile on
			// success.
			connection["PlayerHub"].Call("CheatCurrency", UpdatePlayerCallback, coins, tickets);
		}

		public void CheatExperience(int experienceAmount)
		{
			connection["PlayerHub"].Call("CheatExperience", UpdatePlayerCallback, experienceAmount);
		}

		private void SignalRAsyncHandler<T>(Hub hub, ClientMessage clientMessage, ResultMessage resultMessage) where T: class
		{
			var result = new Result<T>();
			result.Data = JSON.DeserializeSignalrResponse<T>(resultMessage);
		}

		private void UpdatePlayerCallback(Hub hub, ClientMessage clientMessage, ResultMessage message)
		{
			var result = JSON.DeserializeSignalrResponse<Result<Player>>(message);
			if(result.Success)
				signalRHook.UpdateProfile(result);
		}

		/// <summary>
		/// CurrencyReady is raised on success and on failure, so whatever waits on it always hears
		/// back. The profile is updated only on success.
		/// </summary>
		private void UseCurrencyCallback(Hub hub, ClientMessage clientMessage, ResultMessage message)
		{
			var result = JSON.DeserializeSignalrResponse<Result<Player>>(message);
			if (result.Success)
			{
				signalRHook.UpdateProfile(result);
				signalRHook.CurrencyReady(result);
			}
			else
			{
				signalRHook.CurrencyReady(result);
			}
		}

		/// <summary>
		/// Unlike UseCurrencyCallback, a failed reclaim raises neither UpdateProfile nor
		/// CurrencyReady.
		/// </summary>
		private void ReclaimCurrencyCallback(Hub hub, ClientMessage clientMessage, ResultMessage message)
		{
			var result = JSON.DeserializeSignalrResponse<Result<Player>>(message);
			if (result.Success)
			{
				signalRHook.UpdateProfile(result);
				signalRHook.CurrencyReady(result);
			}

		}
		private void ResetStatsCallback(Hub hub, ClientMessage clientMessage, ResultMessage message)
		{
			var result = JSON.DeserializeSignalrResponse<Result<Player>>(message);
			if (result.Success)
			{
				signalRHook.UpdateProfile(result);
			}
		}

		public void HelloWorld(Hub hub, MethodCallMessage methodCall)
		{
			UnityEngine.Debug.Log("Hello from playerhub!");
			// Logs the first argument of the server call, so at least one argument is expected.
			UnityEngine.Debug.Log(methodCall.Arguments[0]);
		}

		//This method will get called by the server!
		public void UpdatePlayer(Hub hub, MethodCallMessage methodCall)
		{
			// The server sends a serialized Result<Player> as the method-call arguments; it is
			// deserialized the same way as call replies.
			var result = JSON.DeserializeSignalrResponse<Result<Player>>(methodCall);
			if (result.Success)
			{
				signalRHook.UpdateProfile(result);
			}
		}

		public void CupEnded(Hub hub, MethodCallMessage methodCall)
		{
			// No payload is read; MailBoxApi is only told that a cup ended.
			MailBoxApi.SignalRCupEnded();
		}


		public void MessageReceived(Hub hub, MethodCallMessage methodCall)
		{
			MailBoxApi.SignalRMessageReceived();
		}

		public void UpdateCups(Hub hub, MethodCallMessage methodCall)
		{
			var result = JSON.DeserializeSignalrResponse<Result<Player>>(methodCall);
			// Tests for null rather than Success, so a result marked unsuccessful still reaches
			// UpdateProfile.
			if (result != null)
			{
				signalRHook.UpdateProfile(result);
			}
		}

		private void Connection_OnClosed(Connection connection)
		{
			UnityEngine.Debug.Log("Connection_OnClosed");
			// Reports the connection itself, not the flag, so listeners can read its current
			// State.
			IsConnected = false;
			SignalRCallbacks.SignalRConnectionState(connection);
		}

		private void Connection_OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState)
		{
			UnityEngine.Debug.Log(string.Format("Connection_OnStateChanged {0} -> {1}", oldState, newState));
			SignalRCallbacks.SignalRConnectionState(connection);
		}

		private void Connection_OnReconnecting(Connection connection)
		{
			UnityEngine.Debug.Log("Connection_OnReconnecting");
			SignalRCallbacks.SignalRConnectionState(connection);
		}

		private void Connection_OnReconnected(Connection connection)
		{
			UnityEngine.Debug.Log("Connection_OnReconnected");
			IsConnected = true;
			SignalRCallbacks.SignalRConnectionState(connection);
		}

		private void Connection_OnNonHubMessage(Connection connection, object data)
		{
			UnityEngine.Debug.Log(data.ToString());
			// Non-hub messages are logged and also trigger a state report.
			SignalRCallbacks.SignalRConnectionState(connection);
		}

		private void Connection_OnError(Connection connection, string error)
		{
			UnityEngine.Debug.LogError("Connection_OnError: " + error);
			IsConnected = false;
			SignalRCallbacks.SignalRConnectionState(connection);
		}

		private void Connection_OnConnected(Connection connection)
		{
			UnityEngine.Debug.Log("Connection_OnConnected");
			IsConnected = true;
			SignalRCallbacks.SignalRConnectionState(connection);
		}

		/// <summary>
		/// Closes but keeps the connection object, so a later Connect reopens the same connection
		/// with its handlers still attached.
		/// </summary>
		public void Disconnect()
		{
			
				if (connection != null)
				{
					UnityEngine.Debug.Log("Closing connections...");
					connection.Close();
				}
				
		}
	}

	/// <summary>
	/// Adds the mobile-service headers to SignalR requests. No pre-authentication is needed, so
	/// StartAuthentication does nothing and neither event is raised here.
	/// </summary>
	class BellariaAuthenticator : IAuthenticationProvider
	{
		public event OnAuthenticationSuccededDelegate OnAuthenticationSucceded;
		public event OnAuthenticationFailedDelegate OnAuthenticationFailed;

		public bool IsPreAuthRequired { get { return false; } }

		public void StartAuthentication() { }

		public void PrepareRequest(HTTPRequest request, RequestTypes type)
		{
			// Set authorization header
			request.AddHeader("X-ZUMO-APPLICATION", MobileServices.ApplicationKey);
			// The application key goes on every request; the user token is added only once one
			// exists.
			if (MobileServices.AuthenticationToken != null)
				request.AddHeader("X-ZUMO-AUTH", MobileServices.AuthenticationToken);
			
		}

		void AuthenticationSucceededHandler() { }
		void AuthenticationFailedHandler() { }
	}
}
