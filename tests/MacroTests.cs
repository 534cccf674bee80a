using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Eplan.QuariLio.PelveDor.Tests
{
    public class MacroTests
    {
        [Fact]
        public void CircuitKeepsTerminalsInStepWithStructure()
        {
            EMacro_Circuit circuit = new EMacro_Circuit(0);
            Assert.Equal(4, circuit.Terminals.Count);
            circuit.Structure = "3/2";
            circuit.ChangeStructrue();
            Assert.Equal(new[] { "Termi1", "Termi2", "Termi3", "Termi4", "Termi5" }, circuit.Terminals.Select(t => t.TerminalNr));
            circuit.Structure = "1/1";
            circuit.ChangeStructrue();
            Assert.Equal(new[] { "Termi1", "Termi2" }, circuit.Terminals.Select(t => t.TerminalNr));
        }

        [Fact]
        public void TerminalDirectionCyclesThroughAIO()
        {
            EMacro_Terminal terminal = new EMacro_Terminal();
            List<string> seen = new List<string> { terminal.Direction };
            for (int i = 0; i < 3; i++)
            {
                terminal.ChangeDirection();
                seen.Add(terminal.Direction);
            }
            Assert.Equal(new[] { "A", "I", "O", "A" }, seen);
        }
    }
}
