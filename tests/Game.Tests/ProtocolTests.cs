/*
 * Checks the wire layer that server calls share: RC4 text sealed with NetworkWork's shared
 * commonKey, NetReqCommon's parsing of signed and framed responses, and JsonTable's writing and
 * reading. The tests use the NetworkWork and NetworkManager singletons, so state set in one test
 * is seen by the next.
 */
using System.Text;
using Xunit;

// The wire rules every server call rests on: RC4 text, the signature, response parsing, JsonTable.
public class ProtocolTests
{
    [Fact]
    public void Rc4TextRoundTripsOnlyWithTheSameKey()
    {
        NetworkWork work = NetworkWork.Instance;
        // Both EncryptRc4Text and DecryptRc4Text read commonKey at call time, so changing the key
        // between calls changes the result.
        work.commonKey = Encoding.ASCII.GetBytes("0123456789abcdef");
        string sealedText = work.EncryptRc4Text("{\"player\":\"勇者\"}");
        Assert.NotEqual("{\"player\":\"勇者\"}", sealedText);
        Assert.Equal("{\"player\":\"勇者\"}", work.DecryptRc4Text(sealedText));

        // A different key of the same length decrypts to other text rather than throwing.
        work.commonKey = Encoding.ASCII.GetBytes("another key 1234");
        Assert.NotEqual("{\"player\":\"勇者\"}", work.DecryptRc4Text(sealedText));

        // With no key, encryption gives an empty string instead of failing.
        work.commonKey = null;
        Assert.Equal(string.Empty, work.EncryptRc4Text("x"));
    }

    [Fact]
    public void WellSignedResponseIsParsedAndBadSignatureRejected()
    {
        // ParseResponseData needs a NetworkManager instance, so one is made if an earlier test did
        // not leave one.
        if (NetworkManager.Instance == null)
            new UnityEngine.GameObject("NetworkManager").AddComponent<NetworkManager>();
        NetReqCommon common = new NetReqCommon();
        // The framed data is a header line of JSON (id, description) followed by the body, and a
        // signature line over this data goes in front of it.
        string data = "{\"id\":0,\"description\":\"\"}\n{\"result\":1}";

        ResponseHeader header;
        string body;
        // "<signature>\n{header}\n{\"result\":1}" gives NEXT, header id 0, and the text after the
        // header line as the body.
        RESULT_STATUS status = common.ParseResponseData(NetworkWork.CreateSignature(data) + "\n" + data, out header, out body);
        Assert.Equal(RESULT_STATUS.NEXT, status);
        Assert.Equal(0, header.id);
        Assert.Equal("{\"result\":1}", body);

        // A signature that does not match sets the header id to ERROR_SIGNATURE, stops with
        // BREAK_END and gives no body.
        status = common.ParseResponseData("bad-signature\n" + data, out header, out body);
        Assert.Equal((int)NETWORK_RESPONSE_ID.ERROR_SIGNATURE, header.id);
        Assert.Equal(RESULT_STATUS.BREAK_END, status);
        Assert.Null(body);

        // A response that isn't framed at all.
        status = common.ParseResponseData("no frame", out header, out body);
        Assert.Equal((int)NETWORK_RESPONSE_ID.ERROR_UNKNOWN, header.id);
        // The error cases are followed by clearing suspend on the shared manager, which later
        // tests reuse.
        NetworkManager.Instance.suspend = false;
    }

    [Fact]
    public void JsonTableWritesNestedContainersAsStringsAndReadsThemBack()
    {
        JsonTable inner = new JsonTable();
        inner.SetValue("b", 1);
        JsonTable table = new JsonTable();
        table.SetValue("a", inner);
        table.SetValue("name", "x");

        // With true, the nested table is written as an escaped string value; with false, it is
        // written as a nested object.
        string text = table.CreateJsonText(true);
        Assert.Equal("{\"a\":\"{\\\"b\\\":1}\",\"name\":\"x\"}", text);
        Assert.Equal("{\"a\":{\"b\":1},\"name\":\"x\"}", table.CreateJsonText(false));

        // Parsing the stringified form still gives a nested table through GetObjectTable.
        JsonTable back = new JsonTable(text);
        Assert.Equal(1, back.GetObjectTable("a").GetInt("b"));
        Assert.Equal("x", back.GetString("name"));

        Assert.True(new JsonTable().Empty);
        // An empty table is written as "[null]", not as "{}".
        Assert.Equal("[null]", new JsonTable().CreateJsonText());
    }
}
