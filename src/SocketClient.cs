using UnityEngine;
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class SocketClient : MonoBehaviour
{
    public string conName = System.String.Empty;
    public string conHost = "192.168.1.43"; 
    public Int32 conPort = 8007;

    public bool socketReady = false;
    private Socket _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
    private byte[] _recieveBuffer = new byte[8142];
    // Keeps a character's first bytes until the rest arrive, so multi-byte UTF-8 text decodes whole.
    private Decoder _utf8Decoder = Encoding.UTF8.GetDecoder();
    private char[] _decodedChars = new char[2];

    //store received messages
    private ArrayList messages = new ArrayList();
    private string socketResponse = System.String.Empty;

    public delegate void ON_SOCKET_RESPONSE_FAIL (string result);
    public event ON_SOCKET_RESPONSE_FAIL onSocketResponseFail;

    public delegate void ON_SOCKET_RESPONSE (string result);
    public event ON_SOCKET_RESPONSE onSocketResponse;

    public delegate void ON_SOCKET_CONNECT_FAIL (string result);
    public event ON_SOCKET_RESPONSE onSocketConnectFail;

    public void FixedUpdate(){
        lock(messages){
            if(messages.Count > 0){
                if(onSocketResponse != null){
                    for (int i = 0; i < messages.Count; i++) {
                        try{
                            onSocketResponse(messages[i].ToString());
                        }catch(Exception e){
                            Debug.LogException(e);
                        }
                    }
                    messages.Clear();
                }
            }
        }
    }

    public void SetupServer()
    {
        try
        {
            // A socket closed by closeSocket can't connect again: the next table gets a new one.
            if(_clientSocket == null || !socketReady){
                _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }

            if(conHost == null || conHost == "null"){
                if(onSocketConnectFail != null){
                    onSocketConnectFail("Got the ip null from the server");
                }
                _clientSocket = null;
            }else{
                _clientSocket.Connect(new IPEndPoint(IPAddress.Parse(conHost), conPort));
                            
                socketReady = true;
                
                messages.Clear();

                _clientSocket.BeginReceive(_recieveBuffer,0,_recieveBuffer.Length,SocketFlags.None,new AsyncCallback(ReceiveCallback),null);
            }
        }
        catch (SocketException ex)
        {
            if(onSocketConnectFail != null){
                onSocketConnectFail(ex.Message); 
                _clientSocket.Close();
                _clientSocket = null;
            }
            
        }
    }

    private void ReceiveCallback(IAsyncResult AR)
    {
        //Check how much bytes are recieved and call EndRecieve to finish the read
        SocketError errorCode;
        int received = _clientSocket.EndReceive(AR,out errorCode); 
        if(received <= 0)
            return;
        
        //Copy the recieved data into new buffer , to avoid null bytes
        byte[] recData = new byte[received];
        System.Buffer.BlockCopy(_recieveBuffer,0,recData,0,received);
        
        for (int i = 0; i < recData.Length; i++)  {
            //Check if incoming bytes are linebreak characters ("\n")
            if (recData [i] != 10) {
                //If data isn't linebreak, append byte to socketResponse string.
                socketResponse += new string (_decodedChars, 0, _utf8Decoder.GetChars (recData, i, 1, _decodedChars, 0));
            } else {
                //A linebreak completes a message, which is queued to be dispatched as an event (see FixedUpdate)
                if(socketResponse != String.Empty){
                    lock(messages){
                        messages.Add(socketResponse);
                    }
                } 

                //reset socketResponse to start a new message;
                socketResponse = System.String.Empty;
            }
        }
        
        _clientSocket.BeginReceive(_recieveBuffer,0,_recieveBuffer.Length,SocketFlags.None,new AsyncCallback(ReceiveCallback),null);
    }
    
    public void writeSocket(string dataToSend){
        
        dataToSend += "\r\n"; 
        
        Byte[] sendBytes = Encoding.UTF8.GetBytes(dataToSend);
        
        SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
        socketEventArg.SetBuffer (sendBytes, 0, sendBytes.Length);
        _clientSocket.SendAsync (socketEventArg);
    }
    
    public void closeSocket(){
        if(socketReady){
            try{
                _clientSocket.Shutdown(SocketShutdown.Both);
                _clientSocket.BeginDisconnect(true,new AsyncCallback(DisconnectCallBack),null);
            }
            catch(SocketException)
            {
                socketReady = false;
            }
        }
    }
    
    void DisconnectCallBack(IAsyncResult AR){
        _clientSocket.EndDisconnect(AR);
        socketReady = false;
    }
}
