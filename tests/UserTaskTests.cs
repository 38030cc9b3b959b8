using System.Collections.Generic;
using tangent.callerel.data;
using tangent.gamelib.usertask;
using Xunit;

public class UserTaskTests
{
    static UserTask Active(UserTask.PROGRESS_TYPE progress, long goal, int resets = 0)
    {
        UserTask task = new UserTask(0, goal, (int)USERTASK_EVENT_TYPE.JUMP, new HashSet<int> { 2 }, progress, resets);
        task.UpdateState(0, UserTask.STATE_TYPE.ACTIVATED);
        return task;
    }

    [Fact]
    public void EachProgressKindCompletesByItsRule()
    {
        int jump = (int)USERTASK_EVENT_TYPE.JUMP;

        UserTask count = Active(UserTask.PROGRESS_TYPE.ADD_COUNT, 5);
        count.OnProgressEvent(jump, 2, 3);
        count.OnProgressEvent(jump, 9, 3);                       // another target: not counted
        count.OnProgressEvent((int)USERTASK_EVENT_TYPE.ROLL, 2, 3);  // another event: not counted
        Assert.Equal(3, count.ProgressCount);
        // Progress is 3 and the goal is 5, so adding 3 more is capped at 5 and the reported gain
        // is 2.
        Assert.Equal(2, count.OnProgressEvent(jump, 2, 3));
        Assert.Equal(UserTask.STATE_TYPE.COMPLETED, count.State);
        Assert.Equal(0, count.OnProgressEvent(jump, 2, 3));      // a completed task takes no more

        UserTask record = Active(UserTask.PROGRESS_TYPE.BREAK_RECORD, 100);
        record.OnProgressEvent(jump, 2, 60);
        // A value below the goal (60 against 100) leaves this progress kind at zero.
        Assert.Equal(0, record.ProgressCount);
        record.OnProgressEvent(jump, 2, 120);
        Assert.True(record.IsComplete);

        UserTask exact = Active(UserTask.PROGRESS_TYPE.EXACTLY_SAME_VALUE, 7);
        exact.OnProgressEvent(jump, 2, 8);
        Assert.False(exact.IsComplete);
        exact.OnProgressEvent(jump, 2, 7);
        Assert.True(exact.IsComplete);

        UserTask best = Active(UserTask.PROGRESS_TYPE.MAX_CONSECUTIVE, 50);
        best.OnProgressEvent(jump, 2, 30);
        best.OnProgressEvent(jump, 2, 10);
        // The best value seen so far is kept, so the lower 10 does not replace 30.
        Assert.Equal(30, best.ProgressCount);
        best.OnProgressEvent(jump, 2, 60);
        // 60 is stored capped at the goal of 50.
        Assert.Equal(50, best.ProgressCount);
        Assert.True(best.IsComplete);
    }

    [Fact]
    public void ResetEventClearsOnlyTheTasksThatNameIt()
    {
        int jump = (int)USERTASK_EVENT_TYPE.JUMP, buy = (int)USERTASK_EVENT_TYPE.BUY;
        UserTask named = Active(UserTask.PROGRESS_TYPE.ADD_COUNT, 10, (int)USERTASK_RESET_EVENT_TYPE.USE_LUCKY_BAG);
        UserTask other = Active(UserTask.PROGRESS_TYPE.ADD_COUNT, 10, (int)USERTASK_RESET_EVENT_TYPE.USE_COIN_BUNDLE);
        named.OnProgressEvent(jump, 2, 4);
        other.OnProgressEvent(jump, 2, 4);

        // A matching reset returns the progress it removed as a negative gain, here -4.
        Assert.Equal(-4, named.OnProgressEvent(buy, 2, 1, (int)USERTASK_RESET_EVENT_TYPE.USE_LUCKY_BAG));
        other.OnProgressEvent(buy, 2, 1, (int)USERTASK_RESET_EVENT_TYPE.USE_LUCKY_BAG);
        Assert.Equal(0, named.ProgressCount);
        Assert.Equal(4, other.ProgressCount);
    }
}
