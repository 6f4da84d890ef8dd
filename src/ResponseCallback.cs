/*
 * Delegate given a response header and body text, which reports its outcome by setting the ref
 * status.
 */
using UnityEngine;

public delegate void ResponseCallback(ResponseHeader header, string dataText, ref RESULT_STATUS status);
