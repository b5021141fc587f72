/*
 * Polls a TCPConnection added to the same GameObject on every FixedUpdate and raises
 * onSocketResponse with any text read; SendToServer forwards outgoing text to it. Until that
 * connection's socket is set up, reads return empty strings and writes are dropped.
 */
using UnityEngine;

public class SocketScript : MonoBehaviour {

    TCPConnection myTCP;
    string serverMsg;
    public string msgToServer;

    public delegate void ON_SOCKET_RESPONSE(string result);
    public event ON_SOCKET_RESPONSE onSocketResponse;

    void Awake()
    {
        myTCP = gameObject.AddComponent<TCPConnection>();
    }

    void Start()
    {
    }
    void FixedUpdate()
    {
        SocketResponse();
    }

     void SocketResponse()
    {
        string socketMsg = myTCP.readSocket();
        // Listeners get only non-empty text, and one chunk may hold part of a message or several
        // messages.
        if (socketMsg != string.Empty && onSocketResponse != null) 
        {
            onSocketResponse(socketMsg);
        }
    }

    public void SendToServer(string str)
    {
        myTCP.writeSocket(str);
    }
}
