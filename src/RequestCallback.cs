/*
 * Delegate given the request data by reference, so a handler can change or replace it.
 */
using UnityEngine;

public delegate void RequestCallback(ref ReqData reqData);
