// Plays a scene of the example through its commands, with a fixed seed, and keeps what it printed.
using System.IO;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class Session
    {
        public readonly StringWriter Output = new StringWriter();

        public Session(string game, int seed = 1)
        {
            Commands.Attach(Output);
            Scenes.Build(game, seed);
            Commands.Settle();
        }

        /// <summary>Runs command lines as a player types them; each must be understood, and no script may fail.</summary>
        public void Do(params string[] lines)
        {
            foreach (string line in lines)
            {
                string said = Commands.Execute(line);
                Assert.True(said == "" || line == "show", said);
                Assert.DoesNotContain("Error:", Log);
            }
        }

        public T Get<T>() where T : Component { return Scenes.Find<T>(); }

        public string Log { get { return Output.ToString(); } }
    }
}
