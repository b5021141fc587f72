/*
 * Wraps a TcpClient for text messages. setupSocket connects to conHost and conPort and sets
 * socketReady, and until then writeSocket, readSocket and closeSocket return without doing
 * anything. A failed connect raises onSocketResponseFail with the exception message and leaves
 * socketReady false.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.IO;
using System.Text;

public class TCPConnection : MonoBehaviour 
{
	private TcpClient mySocket;
	private NetworkStream theStream;
	private StreamWriter theWriter;
	private StreamReader theReader;
	public String conName = "";
	public String conHost = "192.168.1.2";
	public int conPort = 8007;
	public bool socketReady;

	public delegate void ON_SOCKET_RESPONSE_FAIL(string result);
    public event ON_SOCKET_RESPONSE_FAIL onSocketResponseFail;

	public void setupSocket()
	{
		try{
			mySocket = new TcpClient(conHost, conPort);
			theStream = mySocket.GetStream();
			theWriter = new StreamWriter(theStream);
			theReader = new StreamReader(theStream);
			socketReady = true;
			// Set after connecting; readSocket also uses this value as the size of each read
			// buffer.
			mySocket.SendBufferSize = 8*1024;
		}
		catch(Exception e){
			if(onSocketResponseFail != null)
				onSocketResponseFail(e.Message);
		}
	}

	public void writeSocket(string theLine)
	{
		if(!socketReady)
			return;
        // Each message ends with CRLF and is flushed at once rather than buffered.
        theWriter.Write(theLine + "\r\n");
        theWriter.Flush();
	}

	public string readSocket()
	{
		if(!socketReady)
			return "";
		string result = "";
		// Reads only when bytes are already waiting, so the per-frame poll does not block; one
		// call returns at most SendBufferSize bytes, for example 8192.
		if(theStream.DataAvailable)
        {
            byte[] bytes = new byte[mySocket.SendBufferSize];
			int bytesRead = theStream.Read(bytes, 0, bytes.Length);
           
            result += Encoding.UTF8.GetString(bytes, 0, bytesRead);
		}
		return result;
	}
	
	public void closeSocket()
	{
		if(!socketReady)
			return;
		theWriter.Close();
		theReader.Close();
		mySocket.Close();
		socketReady = false;
	}
	
	/// <summary>
	/// Reconnects when no stream exists yet or the current stream cannot read.
	/// </summary>
	public void maintainConnection()
	{
		if(theStream == null || !theStream.CanRead){
			setupSocket();
		}
	}
}
