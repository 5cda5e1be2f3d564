using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlastStarRetro.Tests
{
    // Drives a Game as Main does: frames through Loop, keys through OnKeyDown and OnKeyUp, its
    // private state read and set by reflection.
    public sealed class Play : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public readonly Game Game = new Game();

        public static int Const(string name) =>
            (int)typeof(Game).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        public object this[string name]
        {
            get => typeof(Game).GetField(name, Private).GetValue(Game);
            set => typeof(Game).GetField(name, Private).SetValue(Game, value);
        }

        public int Int(string name) => (int)this[name];

        public int[] Ints(string name) => (int[])this[name];

        public object Call(string name, params object[] args)
        {
            try {
                return typeof(Game).GetMethod(name, Private).Invoke(Game, args);
            } catch (TargetInvocationException e) {
                throw e.InnerException;
            }
        }

        public void Frames(int count = 1)
        {
            for (int i = 0; i < count; i++) {
                Call("Loop");
            }
        }

        public void FramesUntil(Func<bool> done, int most)
        {
            for (int i = 0; !done(); i++) {
                Assert.True(i < most, "not reached in " + most + " frames");
                Frames();
            }
        }

        public void Down(Keys key) => Call("OnKeyDown", new KeyEventArgs(key));

        public void Up(Keys key) => Call("OnKeyUp", new KeyEventArgs(key));

        // Fire on the title starts stage 1; this returns once the ship has entered and is steered.
        public Play InPlay()
        {
            Frames();
            Down(Keys.Space);
            FramesUntil(() => Int("MyShipPat") == Const("MYSHIPPAT_MOVE"), 100);
            Up(Keys.Space);
            return this;
        }

        // The nth script row (from 1) whose first column is this command.
        public int Row(int command, int nth = 1)
        {
            int[,] table = (int[,])this["EneCtrlTbl"];
            for (int row = 0; ; row++) {
                if (table[row, 0] == command && --nth == 0) {
                    return row;
                }
            }
        }

        // Ends the current row as if all of it had been read and had left play, so that the next
        // frame begins this row.
        public void GoToRow(int row)
        {
            this["EneCtrlPtr"] = row - 1;
            this["EneCtrlNo"] = Const("ENE_MAX");
            this["EneCtrlCnt"] = 0;
            this["EneCtrlWait"] = 0;
        }

        // Puts an object in enemy slot no; pattern 250 leaves it where it is.
        public void Enemy(int no, int png, int x, int y, int size, int attr, int hp = 0, int pts = 0)
        {
            Ints("EnePng")[no] = png;
            Ints("EneX")[no] = x;
            Ints("EneY")[no] = y;
            Ints("EnePos")[no] = 0;
            Ints("EneSize")[no] = size;
            Ints("EneAttr")[no] = attr;
            Ints("EneHp")[no] = hp;
            Ints("EnePts")[no] = pts;
            Ints("EnePat")[no] = 250;
        }

        public void Dispose()
        {
            Call("End");
            Game.Dispose();
        }
    }
}
