[DH]
IP={ip}
