/*
 * A dialog takes a serial number, checks it against two patterns, and on Install starts one of two
 * setup programs chosen by which pattern matched. Both click handlers copy the text box into
 * serialNumber before calling Verify, since the pattern checks read only that field.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace DriverInstall
{
	public class Form1 : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox uxSerialNumber;
		private System.Windows.Forms.Button uxVerify;
		private System.Windows.Forms.Button uxInstall;
		private const string Install1Path="StarCam Racer UVClike_v5.8.20001.000_WHQL.exe";
		private const string Install2Path="Venus\\setup\\setup.exe";
		private string serialNumber;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.uxSerialNumber = new System.Windows.Forms.TextBox();
			this.uxVerify = new System.Windows.Forms.Button();
			this.uxInstall = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(71, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Serial number";
			// 
			// uxSerialNumber
			// 
			this.uxSerialNumber.Location = new System.Drawing.Point(89, 16);
			this.uxSerialNumber.Name = "uxSerialNumber";
			this.uxSerialNumber.Size = new System.Drawing.Size(214, 20);
			this.uxSerialNumber.TabIndex = 1;
			// 
			// uxVerify
			// 
			this.uxVerify.Location = new System.Drawing.Point(309, 14);
			this.uxVerify.Name = "uxVerify";
			this.uxVerify.Size = new System.Drawing.Size(75, 23);
			this.uxVerify.TabIndex = 2;
			this.uxVerify.Text = "Verify";
			this.uxVerify.UseVisualStyleBackColor = true;
			this.uxVerify.Click += new System.EventHandler(this.UxVerifyClick);
			// 
			// uxInstall
			// 
			this.uxInstall.Location = new System.Drawing.Point(309, 43);
			this.uxInstall.Name = "uxInstall";
			this.uxInstall.Size = new System.Drawing.Size(75, 23);
			this.uxInstall.TabIndex = 3;
			this.uxInstall.Text = "Install";
			this.uxInstall.UseVisualStyleBackColor = true;
			this.uxInstall.Click += new System.EventHandler(this.UxInstallClick);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(399, 87);
			this.Controls.Add(this.uxInstall);
			this.Controls.Add(this.uxVerify);
			this.Controls.Add(this.uxSerialNumber);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form1";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Spectrometer driver installation";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		public Form1()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		void UxVerifyClick(object sender, System.EventArgs e)
		{
			serialNumber=uxSerialNumber.Text;
			if(Verify()){
				MessageBox.Show("Serial number is valid.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}else{
				MessageBox.Show("Serial number is not valid.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
		void UxInstallClick(object sender, System.EventArgs e)
		{
			serialNumber=uxSerialNumber.Text;
			if(Verify()){
				Install();
			}else{
				MessageBox.Show("Serial number is not valid.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
		bool IsInstall1(){
			try{
				// The class excludes O, ^ and P in either case, so "SN123" matches but "SN12OP"
				// does not; Multiline lets any one line of the text match.
				return Regex.IsMatch(serialNumber, @"^SN.+[^O^P]$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
			}catch (ArgumentException) {
			    return false;
			}
		}
		bool IsInstall2(){
			try{
				// "SN12OP" matches here, while "SN12P" fails both patterns and is rejected.
				return Regex.IsMatch(serialNumber, @"^SN.+OP$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
			}catch (ArgumentException) {
			    return false;
			}
		}
		bool Verify(){
			return IsInstall1()||IsInstall2();
		}
		
		/// <summary>
		/// IsInstall1 is tested first, so it wins when both match; if neither matches, nothing
		/// starts.
		/// </summary>
		void Install(){
			if(IsInstall1()){
				Process.Start(Install1Path);
			}else if(IsInstall2()){
				Process.Start(Install2Path);
			}
		}
	}
}
