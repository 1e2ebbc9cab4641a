namespace K3Cloud数据接口
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        private void RunQueryClick(object sender, System.EventArgs e)
        {
            string connectionString;
            string queryText;
            System.Data.SqlClient.SqlConnection connection;
            System.Data.SqlClient.SqlCommand command;
            System.Data.SqlClient.SqlDataReader reader;
            string fetchXml;
            System.Xml.XmlDocument document;
            System.Xml.XmlNodeReader nodeReader;
            string elementName;
            connectionString = string.Concat(new string[] {
        Resources.StringDecoder.Decode(550157192 - 516962601 ^ 33215227),
        this.ServerTextBox.Text,
        Resources.StringDecoder.Decode(1506986634 ^ 1506974268),
        this.DatabaseTextBox.Text,
        Resources.StringDecoder.Decode(-459297281 ^ -459276997),
        this.UserTextBox.Text,
        Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845423124),
        this.PasswordTextBox.Text })
                ;
            queryText = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24346888);
            connection = new System.Data.SqlClient.SqlConnection(connectionString);

            try
            {
                this.txtlog.Focus();
                this.txtlog.Select(this.txtlog.TextLength, 0);
                this.txtlog.ScrollToCaret();
                this.MainTabControl.SelectedIndex = 1;

            
                // 创建Command对象 
                command = new System.Data.SqlClient.SqlCommand(queryText, connection);
                // 打开连接 
                connection.Open();
                // 读取数据 
                reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    // 读取第一行数据 
                    reader.Read();
                    // 获取FecthXML语句 
                    fetchXml = reader[Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -221927732)].ToString();


                    // 创建XMLDOM数据文档读取者 
                    document = new System.Xml.XmlDocument();
                    document.XmlResolver = null;
                    document.LoadXml(fetchXml);
                    nodeReader = new System.Xml.XmlNodeReader(document);
                    // 读取XML文档 
                    elementName = "";
                    while (nodeReader.Read())
                    {
                        switch (nodeReader.NodeType)
                        {
                            case System.Xml.XmlNodeType.Element:
                                // 当节点类型为Element节点时，记录元素名称 
                                elementName = nodeReader.Name;
                                if ((elementName.IndexOf(Resources.StringDecoder.Decode(-1461891257 ^ -1462172639)) > 0))
                                {
                                    this.txtlog.Text = this.txtlog.Text + elementName + Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144080571);
                                    this.txtlog.Refresh();
                                }
                                break;
                            case System.Xml.XmlNodeType.Text:
                                // 当节点类型为Text节点时 
                                if (elementName.Equals(Resources.StringDecoder.Decode(-1944616155 ^ -1944860497)))
                                {
                                    this.txtlog.Text = this.txtlog.Text + elementName + Resources.StringDecoder.Decode(-1066751833 ^ -1066474749) + nodeReader.Value + Resources.StringDecoder.Decode(-853083340 ^ -853083846);
                                }
                                this.txtlog.Refresh();
                                break;
                        }

                    }
                }
                // 关闭Reader 
                reader.Close();
            }
            finally
            {
                if ((connection != null))
                {
                    ((System.IDisposable)(connection)).Dispose();
                }
            }
        }


    }

}
