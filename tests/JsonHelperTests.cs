/*
 * Checks JsonHelper on frame-sync pushes, whose entries are JSON strings that each hold one frame.
 * The first test shows that frames come out in array order with every field read. The second shows
 * that one broken frame fails the whole push with a JsonException rather than dropping only that
 * frame.
 */
using IxvaTra;
using IxvaTra.Network;
using Newtonsoft.Json;
using Xunit;

public class JsonHelperTests
{
    // A frame_sync push: a JSON array whose entries are JSON strings, one f_sync_data each.
    static string Push(params string[] frames)
    {
        return JsonConvert.SerializeObject(frames);
    }

    [Fact]
    public void PushFSyncReadsFramesFromStringsInOrder()
    {
        var push = JsonHelper.Deserialize<Push_f_sync>(Push(
            "{\"pid\":\"p2\",\"x\":10,\"y\":-20,\"a\":1,\"b\":2,\"c\":3}",
            "{\"pid\":\"p1\",\"x\":30,\"y\":40,\"a\":4,\"b\":5,\"c\":6}"));

        Assert.Equal(2, push.datas.Count);
        // Expected numbers are written as long, so boxed values compare equal only if the fields
        // read back as long too; a boxed int 10 does not equal 10L.
        Assert.Equal(new object[] { "p2", 10L, -20L, 1L, 2L, 3L }, new object[] { push.datas[0].pid, push.datas[0].x, push.datas[0].y, push.datas[0].a, push.datas[0].b, push.datas[0].c });
        Assert.Equal(new object[] { "p1", 30L, 40L, 4L, 5L, 6L }, new object[] { push.datas[1].pid, push.datas[1].x, push.datas[1].y, push.datas[1].a, push.datas[1].b, push.datas[1].c });
    }

    [Fact]
    public void PushFSyncWithOneMalformedFrameFailsWhole()
    {
        // The second entry is cut off after "x": so that it is still a valid JSON string in the
        // array but not valid JSON inside.
        var text = Push("{\"pid\":\"p1\",\"x\":1,\"y\":2,\"a\":0,\"b\":0,\"c\":0}", "{\"pid\":\"p2\",\"x\":");

        Assert.ThrowsAny<JsonException>(() => JsonHelper.Deserialize<Push_f_sync>(text));
    }
}
