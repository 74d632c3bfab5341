/*
 * Tests two custom controls on their own. PlatingGrid should add named read-only columns, apply
 * its row defaults and register with the container it is given. LEDNumber in DateTime style should
 * show the current time in its format string.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PlatingComponent;
using Xunit;

namespace PlatingTests
{
    public class PlatingComponentTests
    {
        [Fact]
        public void AddColumnAddsReadOnlyTextColumnToContainerGrid()
        {
            var container = new Container();
            var grid = new PlatingGrid(container);
            var col = grid.AddColumn("零件号", "colPartNo", true, 120);
            grid.SetDefalutProperty(30);
            grid.Rows.Add();
            Assert.Same(col, grid.Columns["colPartNo"]);
            Assert.True(col.ReadOnly);
            Assert.Equal(120, col.Width);
            Assert.Equal("零件号", col.HeaderText);
            Assert.Equal(30, grid.RowTemplate.Height);
            Assert.False(grid.AllowUserToAddRows);
            Assert.Single(grid.Rows);
            // The grid added itself to the container passed to its constructor, so the container
            // holds exactly one component.
            Assert.Single(container.Components);
        }

        [Fact]
        public void LedClockShowsCurrentTimeInItsFormat()
        {
            var led = new LEDNumber();
            led.DateTimeFormatString = "yyyy-MM-dd HH:mm";
            led.LEDStyle = LEDNumber.LEDStyleEnum.DateTime;
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            // The time is formatted once before and once after LEDText is read, so a minute that
            // rolls over between them still matches one of the two strings.
            Assert.True(led.LEDText == now || led.LEDText == DateTime.Now.ToString("yyyy-MM-dd HH:mm"), led.LEDText);
        }
    }
}
