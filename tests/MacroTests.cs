/*
 * Tests of the macro model classes: how terminal counts follow a Structure string once
 * ChangeStructrue runs, default values, the direction cycle, terminals built from value arrays,
 * EMacro's properties and indexer, and article group sorting.
 */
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
            // A new circuit starts with four terminals.
            Assert.Equal(4, circuit.Terminals.Count);
            circuit.Structure = "3/2";
            circuit.ChangeStructrue();
            // The terminal count is the sum of the two numbers in Structure: 3/2 gives 5, numbered
            // Termi1 to Termi5.
            Assert.Equal(new[] { "Termi1", "Termi2", "Termi3", "Termi4", "Termi5" }, circuit.Terminals.Select(t => t.TerminalNr));
            circuit.Structure = "10/2";
            circuit.ChangeStructrue();
            // 10/2 gives 10 + 2 = 12.
            Assert.Equal(12, circuit.Terminals.Count);
            circuit.Structure = "1/1";
            circuit.ChangeStructrue();
            // Shrinking to 1/1 leaves two terminals, Termi1 and Termi2.
            Assert.Equal(new[] { "Termi1", "Termi2" }, circuit.Terminals.Select(t => t.TerminalNr));
            EMacro_OverView overView = new EMacro_OverView(0) { Structure = "10/2" };
            overView.ChangeStructrue();
            Assert.Equal(12, overView.Terminals.Count);
        }

        [Fact]
        public void PanelLayoutStartsWithItsDefaults()
        {
            EMacro_PanelLayout layout = new EMacro_PanelLayout(2);
            // Assert.Equal compares the boxed values, so the scales must be the doubles 1.0 and
            // not ints. The argument 2 shows up both as the text "2" and as the number 2.
            Assert.Equal(new object[] { "1/1", 1.0, 1.0, "2", 2 }, new object[] { layout.Scheme, layout.XScale, layout.YScale, layout.DxfDwgFiles, layout.IndexOfVariant });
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

        [Fact]
        public void OverViewAddsTerminalFromValues()
        {
            EMacro_OverView overView = new EMacro_OverView(3);
            overView.AddTerminal(new object[] { "X1:5", "I", "Signal", "Start", "S", "7" });
            overView.AddTerminal(new object[] { "X1:6", "O", "Power", "Lamp", "L", "8", "-H1" });
            // Four terminals exist before the two additions, so the added ones sit at indexes 4
            // and 5.
            EMacro_Terminal added = overView.Terminals[4], designated = overView.Terminals[5];
            // The values fill the terminal's fields in order. With only six values given,
            // Designation is an empty string.
            Assert.Equal(new[] { "X1:5", "I", "Signal", "Start", "S", "7", "" },
                new[] { added.TerminalNr, added.Direction, added.Function, added.Description, added.Symbol, added.IDx1, added.Designation });
            Assert.Equal("-H1", designated.Designation);
        }

        [Fact]
        public void MacroAttributesReadWhatWasSet()
        {
            EMacro macro = new EMacro("M1", "V", "T", "C1", "D", "C2", "C3", "C4");
            Assert.Equal(new[] { "M1", "V", "T", "C1", "D", "C2", "C3", "C4" },
                new[] { macro.Name, macro.Variant, macro.Type, macro.CommonAttributes1, macro.Description, macro.CommonAttributes2, macro.CommonAttributes3, macro.CommonAttributes4 });
            macro.CommonAttributes2 = "changed";
            Assert.Equal("V", macro.Variant);
            // Index 5 reads the sixth constructor value, CommonAttributes2, and changing it leaves
            // Variant as it was.
            Assert.Equal("changed", macro[5]);
            macro[2] = "row one";
            // A value assigned at index 2 appears at EM_Variant row 1, column 0.
            Assert.Equal("row one", macro.EM_Variant[1, 0]);
        }

        [Fact]
        public void ArticleGroupsSortByKeyName()
        {
            List<EArticleGroup> groups = new[] { "B", "C", "A" }.Select(key => new EArticleGroup { KeyName = key }).ToList();
            // Sort with no comparer orders the groups by KeyName: B, C, A becomes A, B, C.
            groups.Sort();
            Assert.Equal(new[] { "A", "B", "C" }, groups.Select(g => g.KeyName));
            // A new group's FunctionDefine is an empty collection.
            Assert.Empty(groups[0].FunctionDefine);
        }
    }
}
