[DH]
Path={path}
